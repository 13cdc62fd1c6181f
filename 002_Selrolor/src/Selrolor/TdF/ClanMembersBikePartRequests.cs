using System.Collections;
using System.Collections.Generic;

namespace Selrolor.TdF
{
	/// <summary>
	/// One clan member's bike part requests, kept as JSON in his profile's BikePartRequests property, where the other members read them.
	/// </summary>
	public class ClanMembersBikePartRequests
	{
		public const string PROPERTY_KEY = "BikePartRequests";

		public List<BikePartRequest> requests = new List<BikePartRequest>();

		public void LoadFromJSON(string json)
		{
			requests = new List<BikePartRequest>();
			ArrayList list = json != null ? MiniJSON.JsonDecode(json) as ArrayList : null;
			if (list == null)
			{
				return;
			}
			foreach (Hashtable entry in list)
			{
				BikePartMarketData marketData = new BikePartMarketData();
				marketData.bikePart_belviniaLabel = entry["part"].ToString();
				marketData.ammountOfBikeParts = int.Parse(entry["amount"].ToString());
				marketData.costInSoftCurrency = int.Parse(entry["cost"].ToString());
				requests.Add(new BikePartRequest(entry["id"].ToString(), entry["name"].ToString(), marketData, long.Parse(entry["time"].ToString()), entry.ContainsKey("collected")));
			}
		}

		public string SaveToJSON()
		{
			ArrayList list = new ArrayList();
			foreach (BikePartRequest request in requests)
			{
				Hashtable entry = new Hashtable();
				entry.Add("id", request.askerID);
				entry.Add("name", request.askerName);
				entry.Add("part", request.bikePartName);
				entry.Add("amount", request.ammountOfParts.ToString());
				entry.Add("cost", request.costInSoftCurrency.ToString());
				entry.Add("time", request.timeRequested_ticks.ToString());
				if (request.partsCollected)
				{
					entry.Add("collected", "1");
				}
				list.Add(entry);
			}
			return MiniJSON.JsonEncode(list);
		}
	}
}
