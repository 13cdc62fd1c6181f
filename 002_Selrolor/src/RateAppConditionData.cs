using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>The player's count towards one rate-the-app condition, and when it last brought up the popup.</summary>
public class RateAppConditionData
{
	public RateAppConditionStaticData StaticData;
	public int CurrentConditionValue;
	public DateTime LastTriggerTime = new DateTime(2000, 1, 1);

	public RateAppConditionData(RateAppConditionStaticData staticData)
	{
		StaticData = staticData;
	}

	/// <summary>Met when the count reached the condition's value and the last popup is old enough; then it counts as triggered now.</summary>
	public bool IsConditionMet(DateTime latestLastTriggerTime, bool markAsTriggered)
	{
		bool met = StaticData != null && CurrentConditionValue >= StaticData.RequiredValue
			&& ServerTime.Now >= latestLastTriggerTime.AddDays(StaticData.DaysBetweenPopups);
		if (met && markAsTriggered)
		{
			LastTriggerTime = ServerTime.Now;
		}
		return met;
	}

	public void Reset()
	{
		CurrentConditionValue = 0;
	}

	public string SaveToJSON()
	{
		return MiniJSON.JsonEncode(new Hashtable(SaveToJSONObject()));
	}

	public Dictionary<string, object> SaveToJSONObject()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["Type"] = StaticData != null ? (int)StaticData.ConditionType : -1;
		data["Value"] = CurrentConditionValue;
		data["Last"] = LastTriggerTime.Ticks.ToString();
		return data;
	}

	public void LoadFromJSON(string json)
	{
		LoadFromJSONObject(MiniJSON.JsonDecode(json));
	}

	public void LoadFromJSONObject(object json)
	{
		IDictionary data = json as IDictionary;
		if (data == null)
		{
			return;
		}
		RateAppConditionType type = (RateAppConditionType)Convert.ToInt32(data["Type"]);
		StaticData = Singleton<GameDataManager>.Instance.RateAppConditions.Find(c => c.ConditionType == type);
		CurrentConditionValue = Convert.ToInt32(data["Value"]);
		LastTriggerTime = new DateTime(long.Parse(data["Last"].ToString()));
	}
}
