using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>The player's progress in one competition: stage reached, rest day, replacements and the teams' state.</summary>
public class LVL3ProgressData
{
	public int CompetitionId;
	public bool Started;
	public bool RestDayEnabled;
	public int EnergyPointsAvailable;
	public int ReplacementsCounter;
	public long CurrentEtapeId = -1;
	public bool ShouldBeSaved;

	public CompetitionObjectivesData ObjectivesData;
	public List<EtapeObjectivesData> StageObjectivesData;

	public List<string> TourTeamsJson = new List<string>();
	public List<Dictionary<string, object>> TourTeamsJsonObjects = new List<Dictionary<string, object>>();

	private List<int> replacedCyclistsIds = new List<int>();

	public LVL3ProgressData(int competitionId)
	{
		CompetitionId = competitionId;
	}

	public void ClearReplacedCyclistsIds()
	{
		replacedCyclistsIds.Clear();
		ShouldBeSaved = true;
	}

	public void AddReplacedCyclistId(int cyclistId)
	{
		replacedCyclistsIds.Add(cyclistId);
		ShouldBeSaved = true;
	}

	public int[] GetReplacedCyclistsIds()
	{
		return replacedCyclistsIds.ToArray();
	}

	public bool IsThereAnythingToClaim()
	{
		return (ObjectivesData != null && ObjectivesData.IsThereAnythingToClaim())
			|| (StageObjectivesData != null && StageObjectivesData.Exists(o => o.IsThereAnythingToClaim()));
	}

	public string SaveToJSON()
	{
		Hashtable data = new Hashtable();
		data["Started"] = Started;
		data["RestDay"] = RestDayEnabled;
		data["Energy"] = EnergyPointsAvailable;
		data["Replacements"] = ReplacementsCounter;
		data["Etape"] = CurrentEtapeId.ToString();
		data["Replaced"] = new ArrayList(replacedCyclistsIds);
		data["Teams"] = new ArrayList(TourTeamsJson);
		if (StageObjectivesData != null)
		{
			ArrayList stageObjectives = new ArrayList();
			foreach (EtapeObjectivesData stageObjective in StageObjectivesData)
			{
				Hashtable objective = new Hashtable();
				objective["Values"] = new ArrayList(stageObjective.Objectives.ConvertAll(o => o.CurrentValue));
				objective["Claimed"] = stageObjective.Claimed;
				stageObjectives.Add(objective);
			}
			data["StageObjectives"] = stageObjectives;
		}
		if (ObjectivesData != null)
		{
			data["Objectives"] = new ArrayList(ObjectivesData.Objectives.ConvertAll(o => o.CurrentValue));
		}
		return MiniJSON.JsonEncode(data);
	}

	public void LoadFromJSON(string json)
	{
		Hashtable data = json != null ? MiniJSON.JsonDecode(json) as Hashtable : null;
		if (data == null)
		{
			return;
		}
		Started = Convert.ToBoolean(data["Started"]);
		RestDayEnabled = Convert.ToBoolean(data["RestDay"]);
		EnergyPointsAvailable = Convert.ToInt32(data["Energy"]);
		ReplacementsCounter = Convert.ToInt32(data["Replacements"]);
		CurrentEtapeId = long.Parse(data["Etape"].ToString());
		replacedCyclistsIds.Clear();
		foreach (object id in (IList)data["Replaced"])
		{
			replacedCyclistsIds.Add(Convert.ToInt32(id));
		}
		TourTeamsJson.Clear();
		foreach (object team in (IList)data["Teams"])
		{
			TourTeamsJson.Add(team.ToString());
		}
		IList objectives = data["Objectives"] as IList;
		for (int i = 0; objectives != null && ObjectivesData != null && i < objectives.Count && i < ObjectivesData.Objectives.Count; i++)
		{
			ObjectivesData.Objectives[i].CurrentValue = Convert.ToInt32(objectives[i]);
		}
		IList stageObjectives = data["StageObjectives"] as IList;
		for (int i = 0; stageObjectives != null && StageObjectivesData != null && i < stageObjectives.Count && i < StageObjectivesData.Count; i++)
		{
			Hashtable objective = (Hashtable)stageObjectives[i];
			IList values = (IList)objective["Values"];
			for (int j = 0; j < values.Count && j < StageObjectivesData[i].Objectives.Count; j++)
			{
				StageObjectivesData[i].Objectives[j].CurrentValue = Convert.ToInt32(values[j]);
			}
			StageObjectivesData[i].Claimed = Convert.ToBoolean(objective["Claimed"]);
		}
	}
}
