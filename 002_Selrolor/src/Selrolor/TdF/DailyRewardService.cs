using System;
using System.Collections;
using System.Collections.Generic;
using TdF.Player;

namespace Selrolor.TdF
{
	/// <summary>
	/// The daily-reward calendar: which day of it the player is on, and for each day the extra reward drawn when the
	/// player picked one of its slots.
	/// </summary>
	public class DailyRewardService : IDailyRewardService
	{
		private long calendarStartTicks;
		private Dictionary<int, int> extraRewards = new Dictionary<int, int>();
		private Dictionary<int, int> selectedSlots = new Dictionary<int, int>();

		public int GetCurrentDailyRewardDay()
		{
			if (calendarStartTicks == 0)
			{
				calendarStartTicks = ServerTime.Now.Date.Ticks;
				Save();
			}
			int days = (int)((ServerTime.Now.Date.Ticks - calendarStartTicks) / TimeSpan.TicksPerDay);
			int calendarLength = Math.Max(1, Singleton<GameDataManager>.Instance.DailyRewardsList.Count);
			if (days >= calendarLength)
			{
				// a new calendar: its days are to claim again
				calendarStartTicks += days / calendarLength * calendarLength * TimeSpan.TicksPerDay;
				extraRewards.Clear();
				selectedSlots.Clear();
				Save();
			}
			return days % calendarLength;
		}

		/// <summary>The player picked a slot of the day: one of the day's extra rewards is drawn for it.</summary>
		public void SetExtraRewardForDay(int day, int extraRewardSlotId)
		{
			List<DailyExtraRewardData> dayExtraRewards = Singleton<GameDataManager>.Instance.DailyRewardsList[day].ExtraRewards;
			selectedSlots[day] = extraRewardSlotId;
			extraRewards[day] = UnityEngine.Random.Range(0, dayExtraRewards.Count);
			Save();
		}

		public int GetExtraRewardForDay(int day)
		{
			int reward;
			return extraRewards.TryGetValue(day, out reward) ? reward : -1;
		}

		public int GetExtraRewardSelectedSlotForDay(int day)
		{
			int slot;
			return selectedSlots.TryGetValue(day, out slot) ? slot : -1;
		}

		public DailyExtraRewardData GetExtraRewardDataForDay(int day)
		{
			int reward = GetExtraRewardForDay(day);
			return reward >= 0 ? Singleton<GameDataManager>.Instance.DailyRewardsList[day].ExtraRewards[reward] : null;
		}

		public void PushRewardsADay_DEBUG()
		{
			calendarStartTicks -= TimeSpan.TicksPerDay;
			Save();
		}

		public void Reset_DEBUG()
		{
			calendarStartTicks = 0;
			extraRewards.Clear();
			selectedSlots.Clear();
			Save();
		}

		private void Save()
		{
			Singleton<PlayerProfile>.Instance.SaveDailyRewardData();
		}

		public string SaveToJSON()
		{
			return MiniJSON.JsonEncode(new Hashtable(SaveToJSONObject()));
		}

		public Dictionary<string, object> SaveToJSONObject()
		{
			Hashtable rewards = new Hashtable();
			foreach (var pair in extraRewards)
			{
				rewards[pair.Key.ToString()] = pair.Value;
			}
			Hashtable slots = new Hashtable();
			foreach (var pair in selectedSlots)
			{
				slots[pair.Key.ToString()] = pair.Value;
			}
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["Start"] = calendarStartTicks.ToString();
			data["Extra"] = rewards;
			data["Slots"] = slots;
			return data;
		}

		public void LoadFromJSON(string json)
		{
			LoadFromJSONObject(json != null ? MiniJSON.JsonDecode(json) : null);
		}

		public void LoadFromJSONObject(object json)
		{
			// another player's calendar (after signing out) is not his
			calendarStartTicks = 0;
			extraRewards.Clear();
			selectedSlots.Clear();
			IDictionary data = json as IDictionary;
			if (data == null)
			{
				return;
			}
			calendarStartTicks = long.Parse(data["Start"].ToString());
			foreach (DictionaryEntry entry in (IDictionary)data["Extra"])
			{
				extraRewards[int.Parse(entry.Key.ToString())] = Convert.ToInt32(entry.Value);
			}
			foreach (DictionaryEntry entry in (IDictionary)data["Slots"])
			{
				selectedSlots[int.Parse(entry.Key.ToString())] = Convert.ToInt32(entry.Value);
			}
		}
	}
}
