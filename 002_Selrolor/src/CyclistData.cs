using System;
using System.Collections;
using System.Collections.Generic;
using TdF.ResourcesManagement;

/// <summary>A cyclist in a team, with his state in the current competition.</summary>
public class CyclistData
{
	public const float FULL_ENERGY = 10000f;

	public CyclistStaticData StaticData;
	public TeamData TeamData;

	public float Energy = FULL_ENERGY;
	public float TotalTime;
	public int SprintPoints;
	public int MountainPoints;
	public int CombinedRankingPoints;
	public JerseyType JerseyType = JerseyType.UNKNOWN_JERSEY;
	public bool IsTimeRankingJerseyWearer;
	public bool IsSprintRankingJerseyWearer;
	public bool IsMountainRankingJerseyWearer;
	public bool IsAdditionalRankingJerseyWearer;
	public bool IsPlayerSelectedLeader;

	private TrainingBenefits predefinedTrainingData;

	public CyclistData(CyclistStaticData staticData, TeamData teamData)
	{
		StaticData = staticData;
		TeamData = teamData;
	}

	public void Reset()
	{
		Energy = FULL_ENERGY;
		TotalTime = 0f;
		SprintPoints = 0;
		MountainPoints = 0;
		CombinedRankingPoints = 0;
		JerseyType = JerseyType.UNKNOWN_JERSEY;
		IsTimeRankingJerseyWearer = false;
		IsSprintRankingJerseyWearer = false;
		IsMountainRankingJerseyWearer = false;
		IsAdditionalRankingJerseyWearer = false;
	}

	public string Name
	{
		get { return StaticData.Name; }
	}

	public float StatFlatEaseWithTraining
	{
		get { return StaticData.StatFlatEase + (TrainingData != null ? TrainingData.FlatBenefit : 0f); }
	}

	public float StatMountainEaseWithTraining
	{
		get { return StaticData.StatMountainEase + (TrainingData != null ? TrainingData.MountainBenefit : 0f); }
	}

	/// <summary>The rider's training level and its benefits: set for a shown card, else the player's training of him.</summary>
	public TrainingBenefits TrainingData
	{
		get { return predefinedTrainingData ?? Singleton<TrainingManager>.Instance.GetCurrentBenefitsForCyclist(StaticData.CyclistId); }
	}

	/// <summary>The player's bike upgrades of his rider; riders of other teams ride a bike of level 1.</summary>
	public BikeData BikeData
	{
		get { return TeamData == null || TeamData.IsPlayerTeam ? new BikeData(CyclistItem.LABEL_PREFIX + StaticData.CyclistId) : new BikeData(null, true); }
	}

	public void SetPredefinedTrainingData(TrainingBenefits benefits)
	{
		predefinedTrainingData = benefits;
	}

	/// <summary>The rating on the card: the mean of the flat and mountain skills with training.</summary>
	public float GetOverallValue()
	{
		return (StatFlatEaseWithTraining + StatMountainEaseWithTraining) / 2f;
	}

	public int GetOverallValueAsInt()
	{
		return UnityEngine.Mathf.RoundToInt(GetOverallValue());
	}

	/// <summary>Riding in a career competition under way other than the selected one, so not free for it.</summary>
	public bool IsBusyWithTour()
	{
		CareerStateData career = Singleton<GameDataManager>.Instance.CareerStateData;
		CompetitionStateData selected = career.GetSelectedCompetition();
		return career.Competitions.Exists(c => c != selected && c.IsInProgress && c.PlayerTeam != null
			&& c.PlayerTeam.Cyclists.Exists(r => r.StaticData.CyclistId == StaticData.CyclistId));
	}

	public bool IsLeader()
	{
		return TeamData != null && TeamData.Leader == this;
	}

	public CyclistData Clone(TeamData teamData)
	{
		CyclistData clone = (CyclistData)MemberwiseClone();
		clone.TeamData = teamData;
		return clone;
	}

	public Dictionary<string, object> SaveToJsonObject()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["Id"] = StaticData.CyclistId;
		data["Energy"] = Energy;
		data["Time"] = TotalTime;
		data["Sprint"] = SprintPoints;
		data["Mountain"] = MountainPoints;
		data["Combined"] = CombinedRankingPoints;
		data["Jersey"] = (int)JerseyType;
		data["TimeJ"] = IsTimeRankingJerseyWearer;
		data["SprintJ"] = IsSprintRankingJerseyWearer;
		data["MountainJ"] = IsMountainRankingJerseyWearer;
		data["AdditionalJ"] = IsAdditionalRankingJerseyWearer;
		data["Leader"] = IsPlayerSelectedLeader;
		return data;
	}

	/// <summary>Reads a cyclist saved by SaveToJsonObject; null if his static data is gone.</summary>
	public static CyclistData FromJsonObject(IDictionary data, TeamData teamData)
	{
		int id = Convert.ToInt32(data["Id"]);
		CyclistStaticData staticData = Singleton<GameDataManager>.Instance.CyclistsStaticDataList.Find(c => c.CyclistId == id);
		if (staticData == null)
		{
			return null;
		}
		CyclistData cyclist = new CyclistData(staticData, teamData);
		cyclist.Energy = Convert.ToSingle(data["Energy"]);
		cyclist.TotalTime = Convert.ToSingle(data["Time"]);
		cyclist.SprintPoints = Convert.ToInt32(data["Sprint"]);
		cyclist.MountainPoints = Convert.ToInt32(data["Mountain"]);
		cyclist.CombinedRankingPoints = Convert.ToInt32(data["Combined"]);
		cyclist.JerseyType = (JerseyType)Convert.ToInt32(data["Jersey"]);
		cyclist.IsTimeRankingJerseyWearer = Convert.ToBoolean(data["TimeJ"]);
		cyclist.IsSprintRankingJerseyWearer = Convert.ToBoolean(data["SprintJ"]);
		cyclist.IsMountainRankingJerseyWearer = Convert.ToBoolean(data["MountainJ"]);
		cyclist.IsAdditionalRankingJerseyWearer = Convert.ToBoolean(data["AdditionalJ"]);
		cyclist.IsPlayerSelectedLeader = Convert.ToBoolean(data["Leader"]);
		return cyclist;
	}
}
