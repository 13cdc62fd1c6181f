using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>Career summary: for each competition, the furthest stage the player reached.</summary>
public class LVL1ProgressData
{
	private Dictionary<int, long> furthestEtapeIds = new Dictionary<int, long>();

	public void Update(LVL3ProgressData competitionProgress)
	{
		long furthest;
		if (!furthestEtapeIds.TryGetValue(competitionProgress.CompetitionId, out furthest) || competitionProgress.CurrentEtapeId > furthest)
		{
			furthestEtapeIds[competitionProgress.CompetitionId] = competitionProgress.CurrentEtapeId;
		}
	}

	/// <summary>The furthest stage reached in the competition, -1 if never played.</summary>
	public long GetFurthestEtapeId(int competitionId)
	{
		long furthest;
		return furthestEtapeIds.TryGetValue(competitionId, out furthest) ? furthest : -1;
	}

	public string SaveToJSON()
	{
		Hashtable data = new Hashtable();
		foreach (var pair in furthestEtapeIds)
		{
			data[pair.Key.ToString()] = pair.Value.ToString();
		}
		return MiniJSON.JsonEncode(data);
	}

	public void LoadFromJSON(string json)
	{
		Hashtable data = json != null ? MiniJSON.JsonDecode(json) as Hashtable : null;
		if (data != null)
		{
			foreach (DictionaryEntry entry in data)
			{
				furthestEtapeIds[int.Parse(entry.Key.ToString())] = long.Parse(entry.Value.ToString());
			}
		}
	}
}
