using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>Career summary: for each competition, the furthest stage the player reached, the best number of its
/// objectives reached (its stars) and whether rewards wait to be claimed.</summary>
public class LVL1ProgressData
{
	private Dictionary<int, long> furthestEtapeIds = new Dictionary<int, long>();
	private Dictionary<int, int> stars = new Dictionary<int, int>();
	private List<int> competitionsWithRewardsToClaim = new List<int>();

	public void Update(LVL3ProgressData competitionProgress)
	{
		int id = competitionProgress.CompetitionId;
		long furthest;
		if (!furthestEtapeIds.TryGetValue(id, out furthest) || competitionProgress.CurrentEtapeId > furthest)
		{
			furthestEtapeIds[id] = competitionProgress.CurrentEtapeId;
		}
		if (competitionProgress.ObjectivesData != null)
		{
			stars[id] = Math.Max(GetCompetitionProgressInt(id), (int)competitionProgress.ObjectivesData.Performance);
		}
		competitionsWithRewardsToClaim.Remove(id);
		if (competitionProgress.IsThereAnythingToClaim())
		{
			competitionsWithRewardsToClaim.Add(id);
		}
	}

	public int GetCompetitionProgressInt(int competitionId)
	{
		int count;
		return stars.TryGetValue(competitionId, out count) ? count : 0;
	}

	public bool HasAnythingNotClaimedForCompetition(int competitionId)
	{
		return competitionsWithRewardsToClaim.Contains(competitionId);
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
		Hashtable starsData = new Hashtable();
		foreach (var pair in stars)
		{
			starsData[pair.Key.ToString()] = pair.Value;
		}
		data["Stars"] = starsData;
		data["ToClaim"] = new ArrayList(competitionsWithRewardsToClaim);
		return MiniJSON.JsonEncode(data);
	}

	public void LoadFromJSON(string json)
	{
		Hashtable data = json != null ? MiniJSON.JsonDecode(json) as Hashtable : null;
		if (data != null)
		{
			foreach (DictionaryEntry entry in data)
			{
				if (entry.Value is string)
				{
					furthestEtapeIds[int.Parse(entry.Key.ToString())] = long.Parse(entry.Value.ToString());
				}
			}
			if (data["Stars"] is Hashtable)
			{
				foreach (DictionaryEntry entry in (Hashtable)data["Stars"])
				{
					stars[int.Parse(entry.Key.ToString())] = Convert.ToInt32(entry.Value);
				}
			}
			if (data["ToClaim"] is IList)
			{
				foreach (object id in (IList)data["ToClaim"])
				{
					competitionsWithRewardsToClaim.Add(Convert.ToInt32(id));
				}
			}
		}
	}
}
