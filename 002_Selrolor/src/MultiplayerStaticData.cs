using System;

public class HeadToHeadStaticData
{
	public int GameplayPlaypassCost;
}

public class BelviniaLeagueStaticData
{
	public string LeagueInternalName;
	public int HeadToHeadMatchSoftReward;
	public int HeadToHeadMatchXpReward;
	public int HeadToHeadMatchFansReward;
}

public class MultiplayerPlayerStaticData
{
	public string Name;
}

public class MultiEventStaticData
{
	public int EventID;
	public DateTime StartTime;
	public DateTime EndTime;
}

public class CompetitionEventStaticData
{
}

public class PackEventStaticData
{
}

public class BikePartsEventStaticData
{
}

/// <summary>A bike-parts event's pack: how many parts of each level (2 to 10) it gives.</summary>
public class BikePartsEventPackStaticData
{
	public int BikePartsLvl2;
	public int BikePartsLvl3;
	public int BikePartsLvl4;
	public int BikePartsLvl5;
	public int BikePartsLvl6;
	public int BikePartsLvl7;
	public int BikePartsLvl8;
	public int BikePartsLvl9;
	public int BikePartsLvl10;
}

public class DailyChallengeStaticData
{
}

public class MultiRewardsConfig
{
}

public class MatchmakingSystemStaticData
{
}

public class RewardsConfigStaticData
{
}
