/*
 * Serializable record of one clan member: ID, name, rank, trophy count and clan ID. Each value is
 * set once by the constructor and is read-only from outside.
 */
namespace Selrolor.Social.Clans
{
	[System.Serializable]
	public class ClanMemberInfo
	{
		#region Constructor
		public ClanMemberInfo(string _memberId, string _memberName, int _memberRank, int _trophyCount, string _clanID)
		{
			MemberID = _memberId;
			MemberName = _memberName;
			MemberRank = _memberRank;
			TrophyCount = _trophyCount;
			ClanID = _clanID;
		}
		#endregion

		#region Attributes
		public string MemberID { get; private set; }
		public string MemberName { get; private set; }
		public int MemberRank { get; private set; }
		public int TrophyCount { get; private set; }
		public string ClanID { get; private set; }
		#endregion
	}
}
