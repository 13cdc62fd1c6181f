using System.Collections.Generic;

public class CareerStaticData
{
	public List<CompetitionStaticData> Competitions = new List<CompetitionStaticData>();
}

public class CompetitionStaticData
{
	public int CompetitionId;
	public string Name;
	public string NameLocalizationId;
	public int Order;
	public CompetitionType Type;
	public int MaxReplacementsAllowed;
	public List<EtapeStaticData> EtapeStaticDataList = new List<EtapeStaticData>();
	public int NumberOfEtapes;
	public List<int> RestDaysList = new List<int>();
	public List<int> ParticipatingTeamsIdList = new List<int>();
	public List<float> ParticipatingTeamsOverridenStrengthsList = new List<float>();
	public bool IsActive;
	public List<LeagueCategory> AllowedRiders = new List<LeagueCategory>();
	public int RecommendedTeamRating;
	public int RecommendedBikeLevel;
	public string LogoImageAssetBundle;
	public string LogoImageName;
	public string BoxImageName;
	/// <summary>The competition's objectives (its stars): a place in one of its rankings, at most TargetValue.</summary>
	public List<CompetitionObjectivesSingleData> ObjectivesStaticData = new List<CompetitionObjectivesSingleData>();

	public int TypeRawValue
	{
		get { return (int)Type; }
	}

	public void InitializeDependencies()
	{
		EtapeStaticDataList.Sort((a, b) => a.EtapeNumber.CompareTo(b.EtapeNumber));
		NumberOfEtapes = EtapeStaticDataList.Count;
	}
}

/// <summary>A stage: its gates in road order (the last is the finish), its objectives and the height of each road tile (RawData).</summary>
public class EtapeStaticData
{
	public long EtapeId;
	public int EtapeNumber;
	public EtapeType Type;
	public EtapeSubType SubType;
	public string StartCity;
	public string EndCity;
	public float DistanceKM;
	public int StaminaCost;
	/// <summary>Race seconds shown for each second ridden.</summary>
	public float TimeFakingMultiplicator = 1f;
	public int[] RawData = new int[0];
	public EtapeGateStaticData[] EtapeGatesStaticData = new EtapeGateStaticData[0];
	public EtapeObjectivesStaticData ObjectivesStaticData = new EtapeObjectivesStaticData();

	public EtapeGateStaticData LastGateStaticData
	{
		get { return EtapeGatesStaticData[EtapeGatesStaticData.Length - 1]; }
	}
}

public class EtapeGateStaticData
{
	public int TilePosition;
	public EtapeGateType Type;
	public bool IsFinishLine;
	public string Name;
	public float SummitPercentage;
	public float SummitLength;

	public bool IsSprintGate()
	{
		return Type == EtapeGateType.GATE_TYPE_SPRINT;
	}

	public bool IsMountainGate()
	{
		return Type >= EtapeGateType.GATE_TYPE_MOUNTAIN_CATEGORY_4;
	}
}

/// <summary>The points and bonus seconds of one competition type (keyed by its raw type); points by rank, first place first.</summary>
public class EtapeGateTypeStaticData
{
	public float[] BonusTimeOnArrival = new float[0];
	public int[] SprintPoints = new int[0];
	public int[] FinishLineSprintPoints = new int[0];
	/// <summary>By mountain category, from category 4 to hors catégorie.</summary>
	public int[][] MountainPoints = new int[0][];
}

/// <summary>A stage's objective (finish in the top X, gather sprint or mountain points) and its rewards.</summary>
public class EtapeObjectivesStaticData
{
	public int BeTopX;
	public int SprintPointsToGather;
	public int MountainPointsToGather;
	public int RewardSoftCurrencyDefault;
	public int RewardPlayerExperienceDefault;
	public int RewardBikeCount;

	public int RewardSoftCurrency
	{
		get { return RewardSoftCurrencyDefault; }
	}

	public int RewardPlayerExperience
	{
		get { return RewardPlayerExperienceDefault; }
	}
}
