using System;
using System.Collections;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using TdF.Player;
using TdF.ResourcesManagement;

namespace Selrolor.TdF
{
	/// <summary>The player's progress in today's daily tasks; it starts again every day.</summary>
	public class PlayerDailyTasks
	{
		private int day = -1;
		private Dictionary<DailyTaskType, int> progress = new Dictionary<DailyTaskType, int>();

		private int GetProgress(DailyTaskType type)
		{
			StartNewDayIfNeeded();
			int value;
			return progress.TryGetValue(type, out value) ? value : 0;
		}

		public void HandleTask(DailyTaskType type, int amount)
		{
			progress[type] = GetProgress(type) + amount;
			Singleton<PlayerProfile>.Instance.SavePlayerDailyTasksStateData(null, true);
		}

		/// <summary>Counts the soft currency and the bike parts just given to the player.</summary>
		public void CheckItemsGivenForSoftAndBikePartsTasks(ItemsCollection items)
		{
			int bikeParts = 0;
			foreach (var item in items)
			{
				if (item.Key == "C_SOFT")
				{
					HandleTask(DailyTaskType.COLLECT_X_SOFT_CURRENCY, (int)item.Value);
				}
				else if (ItemDatabase.Instance.GetItem(item.Key) is BikePartItem)
				{
					bikeParts += (int)item.Value;
				}
			}
			if (bikeParts > 0)
			{
				HandleTask(DailyTaskType.COLLECT_X_BIKE_PARTS, bikeParts);
			}
		}

		private void StartNewDayIfNeeded()
		{
			int today = (int)(ServerTime.Now - DateTime.MinValue).TotalDays;
			if (day != today)
			{
				day = today;
				progress.Clear();
			}
		}

		public string SaveToJSON()
		{
			Hashtable data = new Hashtable();
			data["Day"] = day;
			foreach (var pair in progress)
			{
				data[pair.Key.ToString()] = pair.Value;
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
			day = Convert.ToInt32(data["Day"]);
			foreach (DailyTaskType type in Enum.GetValues(typeof(DailyTaskType)))
			{
				if (data.ContainsKey(type.ToString()))
				{
					progress[type] = Convert.ToInt32(data[type.ToString()]);
				}
			}
		}
	}
}
