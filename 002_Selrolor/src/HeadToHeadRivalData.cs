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
	/// <summary>A player's own riders, from his saved player state; null for a made-up rival, who races the game's team.</summary>
	public TeamData Team;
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
	/// <summary>The match's message on the server, for a match loaded from it.</summary>
	public string MessageId;

	public bool IsPlayerTurn()
	{
		return !PlayerPlayed && ExpirationDate > ServerTime.Now;
	}
}
