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

        public static ClanCreationInfo Default = new ClanCreationInfo(1000000,100,10000,50);
        public static ClanCreationInfo Develop = new ClanCreationInfo(0,0,0,50);


        public ClanCreationInfo(int _maxTrophies, int _trophiesIncrement, int _clanPrice, int _maxMemberCount)
        {
            MaxTrophies = _maxTrophies;
            TrophiesIncrement = _trophiesIncrement;
            ClanPrice = _clanPrice;
            MaxMemberCount = _maxMemberCount;
        }
    }
}
