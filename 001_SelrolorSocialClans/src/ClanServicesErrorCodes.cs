namespace Selrolor.Social.Clans
{
    // The services' error texts, as keys of ILocalizationService.GetTranslationByKey.
    public static class ClanServicesErrorCodes
    {
        public const int ERROR_CONNECTION = (int)LocKey.CLANS_ERROR_CONNECTION;
        public const int ERROR_CLAN_CREATE = (int)LocKey.CLANS_ERROR_CLAN_CREATE;
        public const int ERROR_CLAN_CREATE_DUPLICATE = (int)LocKey.CLANS_ERROR_CLAN_CREATE_DUPLICATE;
        public const int ERROR_CLAN_LIST = (int)LocKey.CLANS_ERROR_CLAN_LIST;
        public const int ERROR_CLAN_LOGOS = (int)LocKey.CLANS_ERROR_CLAN_LOGOS;
        public const int ERROR_CLAN_LOGOS_SERVER = (int)LocKey.CLANS_ERROR_CLAN_LOGOS_SERVER;
        public const int ERROR_CLAN_LOGOS_EMPTY = (int)LocKey.CLANS_ERROR_CLAN_LOGOS_EMPTY;
        public const int ERROR_CLAN_ID = (int)LocKey.CLANS_ERROR_CLAN_ID;
    }
}
