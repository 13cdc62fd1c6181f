/*
 * Holds the limits used when a clan is created or joined: the highest required-trophy value, the
 * trophy step, the creation price and the member cap.
 */
using System;

namespace Selrolor.Social.Clans
{
    [Serializable]
    public class ClanCreationInfo
    {       
        public int MaxTrophies { get; private set; }
        public int TrophiesIncrement { get;private set; }
        public int ClanPrice { get; private set; }
        public int MaxMemberCount { get; private set; }

        /// <summary>
        /// Default charges 10000 for creation. Develop sets the trophy range, the trophy step and
        /// the price to zero but keeps the same member cap.
        /// </summary>
        public static ClanCreationInfo Default = new ClanCreationInfo(ClanConstants.CLAN_REQUIRED_TROPHIES_MAX,ClanConstants.CLAN_REQUIRED_TROPHIES_INCREMENT,10000,ClanConstants.MAX_MEMBER_COUNT);
        public static ClanCreationInfo Develop = new ClanCreationInfo(0,0,0,ClanConstants.MAX_MEMBER_COUNT);


        public ClanCreationInfo(int _maxTrophies, int _trophiesIncrement, int _clanPrice, int _maxMemberCount)
        {
            MaxTrophies = _maxTrophies;
            TrophiesIncrement = _trophiesIncrement;
            ClanPrice = _clanPrice;
            MaxMemberCount = _maxMemberCount;
        }
    }
}
