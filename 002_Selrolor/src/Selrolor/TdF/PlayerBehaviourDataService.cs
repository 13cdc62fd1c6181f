using System;
using System.Collections;
using System.Collections.Generic;
using TdF.Player;

namespace Selrolor.TdF
{
	/// <summary>What the player does over time: game launches and the stamina spent.</summary>
	public class PlayerBehaviourDataService : IPlayerBehaviourDataService
	{
		private int launches;
		private DateTime firstLaunch;
		private DateTime lastLaunch;
		private int staminaSpent;

		public void GameLaunched()
		{
			launches++;
			lastLaunch = ServerTime.Now;
			if (launches == 1)
			{
				firstLaunch = lastLaunch;
			}
			Singleton<PlayerProfile>.Instance.SavePlayerBehaviourData();
		}

		public void StaminaSpent(int amount)
		{
			staminaSpent += amount;
			Singleton<PlayerProfile>.Instance.SavePlayerBehaviourData(false);
		}

		public string SaveToJSON()
		{
			return MiniJSON.JsonEncode(new Hashtable(SaveToJSONObject()));
		}

		public Dictionary<string, object> SaveToJSONObject()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["Launches"] = launches;
			data["FirstLaunch"] = firstLaunch.Ticks.ToString();
			data["LastLaunch"] = lastLaunch.Ticks.ToString();
			data["StaminaSpent"] = staminaSpent;
			return data;
		}

		public void LoadFromJSON(string json)
		{
			LoadFromJSONObject(json != null ? MiniJSON.JsonDecode(json) : null);
		}

		public void LoadFromJSONObject(object json)
		{
			IDictionary data = json as IDictionary;
			if (data != null)
			{
				launches = Convert.ToInt32(data["Launches"]);
				firstLaunch = new DateTime(long.Parse(data["FirstLaunch"].ToString()));
				lastLaunch = new DateTime(long.Parse(data["LastLaunch"].ToString()));
				staminaSpent = Convert.ToInt32(data["StaminaSpent"]);
			}
		}
	}
}
