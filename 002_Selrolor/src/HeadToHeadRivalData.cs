using System;

/// <summary>
/// A head-to-head rival: a player of the leagues (or, when none can be found, one of the game's made-up players) and the match against them.
/// </summary>
public class HeadToHeadRivalData
{
	public string ProfileId;
	public string FacebookId;
	public string Name;
	public string Nationality;
	public int Jersey;
	public int TeamRating;
	public int BikeLevel;
	public string LeagueInternalName;
	public int FansCount;
	public HeadToHeadMatchData MatchData = new HeadToHeadMatchData();
}

public class HeadToHeadMatchData
{
	public bool PlayerPlayed;
	public DateTime ExpirationDate = DateTime.MaxValue;
	public bool GameplaySetupIsMountain;
	public float GameplaySetupStageLength;
	public bool Won;
	public int FansChange;
	public int SoftReward;
	public int XpReward;

	public bool IsPlayerTurn()
	{
		return !PlayerPlayed && ExpirationDate > ServerTime.Now;
	}
}
