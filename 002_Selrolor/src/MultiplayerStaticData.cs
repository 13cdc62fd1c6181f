using System;
using Selrolor.Belvinia.Entities;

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

/// <summary>
/// An event: its name and rules (CompetitionType), when it runs, the stage raced (EtapeId) and its cost; the races a player may
/// run, the rewards for their number, and the prize tiers of its three rankings (yellow: victories, green and polka dot: points).
/// </summary>
public class MultiEventStaticData
{
	public string EventID;
	public string EventName;
	public CompetitionType Type;
	public DateTime StartTime;
	public DateTime EndTime;
	public long EtapeId;
	public int StaminaCost = 1;
	public int MaxStageParticipations;
	public int MaxtotalParticipations;
	public ParticipationReward[] ParticipationRewards = new ParticipationReward[0];
	public PrizeReward[] YellowJerseyRewards = new PrizeReward[0];
	public PrizeReward[] GreenJerseyRewards = new PrizeReward[0];
	public PrizeReward[] PolkaDotJerseyRewards = new PrizeReward[0];

	public bool IsRunning(DateTime now)
	{
		return StartTime <= now && now < EndTime;
	}

	public ItemsCollection GetYellowJerseyRewardForRank(int rank, TournamentType tournamentType)
	{
		return PrizeReward.RewardForRank(YellowJerseyRewards, rank);
	}

	public ItemsCollection GetGreenJerseyRewardForRank(int rank, TournamentType tournamentType)
	{
		return PrizeReward.RewardForRank(GreenJerseyRewards, rank);
	}

	public ItemsCollection GetPolkaDotJerseyRewardForRank(int rank, TournamentType tournamentType)
	{
		return PrizeReward.RewardForRank(PolkaDotJerseyRewards, rank);
	}

	public PrizeReward[] GetJerseyRewards(JerseyType jersey)
	{
		return jersey == JerseyType.SPRINT_RANKING_JERSEY ? GreenJerseyRewards : jersey == JerseyType.MOUNTAIN_RANKING_JERSEY ? PolkaDotJerseyRewards : YellowJerseyRewards;
	}
}

/// <summary>A prize tier of a ranking: the ranks HighThreshold to LowThreshold win its reward, and the rider CyclistId when set.</summary>
public class PrizeReward
{
	public int HighThreshold;
	public int LowThreshold;
	public ItemsCollection reward = new ItemsCollection();
	public float rewardMultiplierByXPLevel;
	public int bikeRewardsCountOverride;
	public int CyclistId;

	public static PrizeReward ForRank(PrizeReward[] prizes, int rank)
	{
		return rank > 0 ? Array.Find(prizes, p => p.HighThreshold <= rank && rank <= p.LowThreshold) : null;
	}

	/// <summary>The tier's reward for the rank as My ranks shows it: each of its items at rewardMultiplierByXPLevel times the player's level.</summary>
	public static ItemsCollection RewardForRank(PrizeReward[] prizes, int rank)
	{
		PrizeReward prize = ForRank(prizes, rank);
		if (prize == null)
		{
			return null;
		}
		ItemsCollection reward = new ItemsCollection();
		foreach (var item in prize.reward)
		{
			reward.Add(item.Key, (uint)(prize.rewardMultiplierByXPLevel * GameDataManager.Instance.PlayerStateData.Level));
		}
		return reward;
	}
}

/// <summary>What a number of races (participationsNeeded) earns: items, or coins, cash and bike parts.</summary>
public class ParticipationReward
{
	public int participationsNeeded;
	public ItemsCollection reward = new ItemsCollection();
	public int SoftCurrencyReward;
	public int HardCurrencyReward;
	public int BikePartsToGive;
}

/// <summary>An event raced over a competition's stages (EtapeIds, one after the other), with rewards for the day's victories.</summary>
public class CompetitionEventStaticData : MultiEventStaticData
{
	public long[] EtapeIds = new long[0];
	public ParticipationReward[] DailyGoalRewards = new ParticipationReward[0];
}

/// <summary>An event whose races score points (RankPoints by the finish rank, and the riders' gate points) towards its packs.</summary>
public class PackEventStaticData : MultiEventStaticData
{
	public string LogoName = "0";
	public int[] RankPoints = new int[0];
	public PackEventPackStaticData[] Packs = new PackEventPackStaticData[0];

	public string EventNameLocalized
	{
		get { return Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString(EventName); }
	}
}

/// <summary>The shop pack (PackLabel) won with ScoreNeeded points.</summary>
public class PackEventPackStaticData
{
	public string PackLabel;
	public int ScoreNeeded;
}

public class BikePartsEventStaticData : PackEventStaticData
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

/// <summary>The day's challenge: races on its stage, its victories ranked.</summary>
public class DailyChallengeStaticData : MultiEventStaticData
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
