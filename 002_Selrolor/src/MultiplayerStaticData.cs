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

public class BikePartsEventPackStaticData
{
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
