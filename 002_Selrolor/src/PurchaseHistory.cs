using System;
using System.Collections;
using System.Collections.Generic;
using TdF.Player;

/// <summary>The promotions the player bought; a bought promotion's content waits here until it reached the player's inventory.</summary>
public class PurchaseHistory
{
	private List<int> contentToGive = new List<int>();
	private List<int> contentGiven = new List<int>();

	public void AddPromotionPurchase(int promotionId)
	{
		contentToGive.Add(promotionId);
	}

	/// <summary>The server grants a bought package's items; this reloads the inventory so they show, then records them as given.</summary>
	public void CheckIfAnyPromotionContentToGive()
	{
		if (contentToGive.Count == 0)
		{
			return;
		}
		Singleton<PlayerInventory>.Instance.LoadPlayerInventory(delegate {
			contentGiven.AddRange(contentToGive);
			contentToGive.Clear();
			Singleton<PlayerProfile>.Instance.SavePurchaseHistoryData();
		}, null);
	}

	public string SaveToJSON()
	{
		Hashtable data = new Hashtable();
		data["ToGive"] = new ArrayList(contentToGive);
		data["Given"] = new ArrayList(contentGiven);
		return MiniJSON.JsonEncode(data);
	}

	public void LoadFromJSON(string json)
	{
		Hashtable data = json != null ? MiniJSON.JsonDecode(json) as Hashtable : null;
		if (data != null)
		{
			foreach (object id in (IList)data["ToGive"])
			{
				contentToGive.Add(Convert.ToInt32(id));
			}
			foreach (object id in (IList)data["Given"])
			{
				contentGiven.Add(Convert.ToInt32(id));
			}
		}
	}
}
