using System;
using System.Collections;
using System.Collections.Generic;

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
		get { return StaticData.StatFlatEase; }
	}

	public float StatMountainEaseWithTraining
	{
		get { return StaticData.StatMountainEase; }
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
