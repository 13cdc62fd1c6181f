using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>The promotions the player has had, with the time each started, and the kinds of offer he has opened.</summary>
public class PromotionHistory
{
	private Dictionary<int, long> startedPromotions = new Dictionary<int, long>();
	private List<string> seenPromotionTypes = new List<string>();

	public bool WasGenericPromotionSeen(string promotionType)
	{
		return seenPromotionTypes.Contains(promotionType);
	}

	public void SetGenericPromotionSeen(string promotionType)
	{
		if (!seenPromotionTypes.Contains(promotionType))
			seenPromotionTypes.Add(promotionType);
	}

	public bool WasPromotionStarted(int promotionId)
	{
		return startedPromotions.ContainsKey(promotionId);
	}

	public void AddPromotionStarted(int promotionId, DateTime time)
	{
		startedPromotions[promotionId] = time.Ticks;
	}

	public string SaveToJSON()
	{
		Hashtable data = new Hashtable();
		foreach (var pair in startedPromotions)
		{
			data[pair.Key.ToString()] = pair.Value.ToString();
		}
		data["Seen"] = new ArrayList(seenPromotionTypes);
		return MiniJSON.JsonEncode(data);
	}

	public void LoadFromJSON(string json)
	{
		Hashtable data = json != null ? MiniJSON.JsonDecode(json) as Hashtable : null;
		if (data != null)
		{
			foreach (DictionaryEntry entry in data)
			{
				if (entry.Key.Equals("Seen"))
				{
					foreach (object seen in (IList)entry.Value)
						seenPromotionTypes.Add(seen.ToString());
					continue;
				}
				startedPromotions[int.Parse(entry.Key.ToString())] = long.Parse(entry.Value.ToString());
			}
		}
	}
}
