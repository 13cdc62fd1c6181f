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
	}
}
