public static class BelviniaHeadToHeadManager
{
	/// <summary>
	/// The fans a head-to-head match is worth in a league (its static data's fans reward), 0 for an unknown league.
	/// </summary>
	public static int GetFansAtStakeInHeadToHeadMatchInLeague(string leagueInternalName)
	{
		BelviniaLeagueStaticData leagueStaticData = Singleton<GameDataManager>.Instance.LeagueStaticDataList.Find(l => l.LeagueInternalName.Equals(leagueInternalName));
		return leagueStaticData != null ? leagueStaticData.HeadToHeadMatchFansReward : 0;
	}
}
