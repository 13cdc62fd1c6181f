/*
 * Bundles a clan's basic info, ID, trophy total, rank, members and next chest, all set by the
 * constructor. Only Members can change afterwards, through AddMembers, which ClanDetailController
 * calls once the members have been fetched separately.
 */
using System;
using System.Collections.Generic;

namespace Selrolor.Social.Clans
{
    [Serializable]
    public class ClanInfo
    {
        public ClanInfo(ClanBasicInfo _clanBasicInfo, string _clanID, int _trophyCount, int _rank,
            List<ClanMemberInfo> _members, ClanNextChestInfo _nextChestInfo)
        {
            Info = _clanBasicInfo;
            ClanID = _clanID;
            TrophyCount = _trophyCount;
            Rank = _rank;
            Members = _members;
            NextChestInfo = _nextChestInfo;
        }
        public ClanBasicInfo Info { get; private set; }
        public string ClanID { get; private set; }
        public int TrophyCount { get; private set; }
        public int Rank { get; private set; }
        public List<ClanMemberInfo> Members { get; private set; }
        public ClanNextChestInfo NextChestInfo { get; private set; }
        /// <summary>
        /// Swaps in the given list reference as a whole. A null argument leaves Members null.
        /// </summary>
        public void AddMembers(List<ClanMemberInfo> _members)
        {
            Members = _members;
        }
    }
}
