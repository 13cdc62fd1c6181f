using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>A team in a competition or a race: the player's team set or a team from the static data.</summary>
public class TeamData
{
	public TeamStaticData StaticData;
	public bool IsPlayerTeam;
	public bool IsHeadToHeadRival;
	public int JerseyId;
	public float Strength;
	public string MultiplayerOpponentName;
	public List<CyclistData> Cyclists = new List<CyclistData>();

	private CyclistData leader;

	public TeamData(TeamStaticData staticData, bool isPlayerTeam, bool isHeadToHeadRival = false, List<CyclistData> cyclists = null, int jerseyId = -1, float strength = -1f)
	{
		StaticData = staticData;
		IsPlayerTeam = isPlayerTeam;
		IsHeadToHeadRival = isHeadToHeadRival;
		JerseyId = jerseyId < 0 && staticData != null && staticData.Jersey != null ? staticData.Jersey.JerseyDataId : jerseyId;
		Strength = strength;

		if (cyclists != null)
		{
			for (int i = 0; i < cyclists.Count; i++)
			{
				Cyclists.Add(cyclists[i].Clone(this));
			}
		}
		else if (staticData != null)
		{
			for (int i = 0; i < staticData.Cyclists.Count; i++)
			{
				Cyclists.Add(new CyclistData(staticData.Cyclists[i], this));
			}
		}
		else if (isPlayerTeam && Singleton<GameDataManager>.Instance.PlayerStateData != null && Singleton<GameDataManager>.Instance.PlayerStateData.TeamDataList.Count > 0)
		{
			// The player's team given no riders: those of his first team set.
			foreach (CyclistData rider in Singleton<GameDataManager>.Instance.PlayerStateData.TeamDataList[0].Cyclists)
			{
				Cyclists.Add(rider.Clone(this));
			}
		}
	}

	/// <summary>The cyclist the player chose to lead the team, else the first one.</summary>
	public CyclistData Leader
	{
		get
		{
			if (leader == null && Cyclists.Count > 0)
			{
				leader = Cyclists.Find(c => c.IsPlayerSelectedLeader) ?? Cyclists[0];
			}
			return leader;
		}
	}

	public string Name
	{
		get { return StaticData != null ? StaticData.Name : MultiplayerOpponentName ?? Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_YOUR_TEAM"); }
	}

	public JerseyStaticData Jersey
	{
		get { return IsPlayerTeam && JerseyId < 0 ? Singleton<GameDataManager>.Instance.PlayerStateData.PlayerDefinedTeamJersey : Singleton<GameDataManager>.Instance.JerseysStaticDataList.Find(j => j.JerseyDataId == JerseyId); }
	}

	/// <summary>The team's worth: its riders' flat and mountain skills, times its strength when the competition sets one.</summary>
	public float GetValue()
	{
		float value = 0f;
		for (int i = 0; i < Cyclists.Count; i++)
		{
			value += Cyclists[i].StatFlatEaseWithTraining + Cyclists[i].StatMountainEaseWithTraining;
		}
		return Strength > 0f ? value * Strength : value;
	}

	public void ResetCache()
	{
		leader = null;
	}

	public void Reset()
	{
		for (int i = 0; i < Cyclists.Count; i++)
		{
			Cyclists[i].Reset();
		}
		ResetCache();
	}

	public TeamData Clone()
	{
		return new TeamData(StaticData, IsPlayerTeam, IsHeadToHeadRival, Cyclists, JerseyId, Strength);
	}

	#region Save / load

	public string SaveToJson()
	{
		return MiniJSON.JsonEncode(SaveToJsonObject());
	}

	public Dictionary<string, object> SaveToJsonObject()
	{
		List<object> cyclists = new List<object>();
		for (int i = 0; i < Cyclists.Count; i++)
		{
			cyclists.Add(Cyclists[i].SaveToJsonObject());
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["TeamId"] = StaticData != null ? StaticData.TeamId : -1;
		data["Player"] = IsPlayerTeam;
		data["Rival"] = IsHeadToHeadRival;
		data["Jersey"] = JerseyId;
		data["Strength"] = Strength;
		data["Cyclists"] = cyclists;
		return data;
	}

	public void LoadFromJson(string json)
	{
		LoadFromJsonObject(MiniJSON.JsonDecode(json));
	}

	public void LoadFromJsonObject(object json)
	{
		IDictionary data = json as IDictionary;
		if (data == null)
		{
			return;
		}
		int teamId = Convert.ToInt32(data["TeamId"]);
		StaticData = Singleton<GameDataManager>.Instance.TeamsStaticDataList.Find(t => t.TeamId == teamId);
		IsPlayerTeam = Convert.ToBoolean(data["Player"]);
		IsHeadToHeadRival = Convert.ToBoolean(data["Rival"]);
		JerseyId = Convert.ToInt32(data["Jersey"]);
		Strength = Convert.ToSingle(data["Strength"]);

		Cyclists.Clear();
		foreach (object cyclistData in (IList)data["Cyclists"])
		{
			CyclistData cyclist = CyclistData.FromJsonObject((IDictionary)cyclistData, this);
			if (cyclist != null)
			{
				Cyclists.Add(cyclist);
			}
		}
		ResetCache();
	}

	#endregion
}
