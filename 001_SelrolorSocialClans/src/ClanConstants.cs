/*
 * Shared numeric limits and string keys for the clan code. In the code here, the
 * required-trophies, logo-id and location keys name clan properties that are used when filtering
 * and parsing clan lists. The atlas naming constant and the two atlas keys pick out the logo atlas
 * file and slice it.
 */
using UnityStandardAssets.CrossPlatformInput;

namespace Selrolor.Social.Clans
{
    public class ClanConstants
    {
        public const int MAX_MEMBER_COUNT = 50;
        public const int CLAN_CREATION_PRICE = 10000;
        public const int CLAN_LIST_COUNT_PER_SERVICE_REQUEST = 100;
        public const int CLAN_MESSAGE_COUNT_PER_SERVICE_REQUEST = 100;
        public const int CLAN_REQUIRED_TROPHIES_INCREMENT = 100;
        public const int CLAN_REQUIRED_TROPHIES_MAX = 1000000;

        public const string CLAN_COST_CURRENCY_KEY = "C_SOFT";
        public const string TROPHY_COUNT_KEY = "LeagueLevel";
        /// <summary>
        /// Read back as an integer from each listed clan, and also the integer property that
        /// trophy-count filters compare against.
        /// </summary>
        public const string CLAN_REQUIRED_TROPHIES_KEY = "RequiredTrophies";
        public const string CLANS_SQUARE_ATLAS_NAMING_CONVENTION = "ClanLogosAtlas";
        public const string ATLAS_DIMENSION_KEY = "capacity_square_root";
        public const string ATLAS_ELEMENTS_KEY = "element_count";
        public const string CHAT_MESSAGE_NAME = "message_name";
        public const string LOGO_ID_KEY = "logo_id";
        public const string LOCATION_ID = "CountryLocale";
        public const string LOG_CHANNEL = "tdf2017_belvinia";
        public const int CHAT_SHORT_MESSAGE_LENGTH = 64;
        public const int CHAT_MAX_MESSAGE_LENGTH = 128;

        public const string PHOTON_CHAT_APP_ID = "YOUR_PHOTON_CHAT_APP_ID";
        public const string PHOTON_CHAT_VERSION = "1.0";
    }
}
