using System;
using System.Collections;
using System.Collections.Generic;
using TdF.Player;

/// <summary>The player's multiplayer state: which mode the next race is played in, with which team, and the events seen.</summary>
public class MultiplayerStateData
{
	public bool IsPlayingHeadToHeadMode;
	public bool IsPlayingDailyChallengeMode;
	public bool IsPlayingPackEvent;
	public bool IsPlayingBikePartsEvent;
	public bool IsPlayingCompetitionEvent;
	public bool MultiplayerGameStarted;

	public int SelectedTeamNumber;
	public TeamData SelectedTeam;
	public List<TeamData> CurrentMultiplayerOpponents = new List<TeamData>();

	private List<int> seenEventIds = new List<int>();
	private Dictionary<string, int> gamesStartedToReport = new Dictionary<string, int>();
	private int gamesReportedForDay = -1;

	public void SetSelectedTeam(int teamNumber)
	{
		SelectedTeamNumber = teamNumber;
		SelectedTeam = Singleton<GameDataManager>.Instance.PlayerStateData.TeamDataList[teamNumber];
	}

	/// <summary>The race will be played with a copy of the chosen team set, fresh if asked.</summary>
	public void StartMultiplayerWithCorrectTeam(int teamNumber, bool freshTeam, bool save)
	{
		SetSelectedTeam(teamNumber);
		SelectedTeam = SelectedTeam.Clone();
		if (freshTeam)
		{
			SelectedTeam.Reset();
		}

		string mode = IsPlayingHeadToHeadMode ? "HeadToHead" : IsPlayingDailyChallengeMode ? "DailyChallenge" : IsPlayingPackEvent ? "PackEvent"
			: IsPlayingBikePartsEvent ? "BikePartsEvent" : IsPlayingCompetitionEvent ? "CompetitionEvent" : "Event";
		int started;
		gamesStartedToReport.TryGetValue(mode, out started);
		gamesStartedToReport[mode] = started + 1;

		if (save)
		{
			Save(true);
		}
	}

	public void Save(bool save)
	{
		Singleton<PlayerProfile>.Instance.SaveMultiplayerStateData(null, save);
	}

	/// <summary>Once a day, reports how many races of each multiplayer mode were started.</summary>
	public void SendAnalyticsEventsIfNeeded()
	{
		int today = Singleton<PlayerProfile>.Instance.GetNumberOfDaysFromProfileCreation();
		if (gamesReportedForDay == today)
		{
			return;
		}
		foreach (var pair in gamesStartedToReport)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Multiplayer:GamesStarted:" + pair.Key, pair.Value);
		}
		gamesStartedToReport.Clear();
		gamesReportedForDay = today;
		Save(true);
	}

	/// <summary>Marks the weekly and one-day events running now that the player has not seen yet, and reports them.</summary>
	public void CheckForNewAvailableEvents()
	{
		List<MultiEventStaticData> events = new List<MultiEventStaticData>();
		events.AddRange(Singleton<GameDataManager>.Instance.WeeklyEventStaticDataList);
		events.AddRange(Singleton<GameDataManager>.Instance.OneDayEventsStaticDataList);

		DateTime now = ServerTime.Now;
		bool anyNew = false;
		foreach (MultiEventStaticData multiEvent in events)
		{
			if (multiEvent.StartTime <= now && now < multiEvent.EndTime && !seenEventIds.Contains(multiEvent.EventID))
			{
				seenEventIds.Add(multiEvent.EventID);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Events:NewAvailable:" + multiEvent.EventID);
				anyNew = true;
			}
		}
		if (anyNew)
		{
			Save(true);
		}
	}

	#region Save / load

	public string SaveToJSON()
	{
		Hashtable data = new Hashtable();
		data["HeadToHead"] = IsPlayingHeadToHeadMode;
		data["DailyChallenge"] = IsPlayingDailyChallengeMode;
		data["PackEvent"] = IsPlayingPackEvent;
		data["BikePartsEvent"] = IsPlayingBikePartsEvent;
		data["CompetitionEvent"] = IsPlayingCompetitionEvent;
		data["Started"] = MultiplayerGameStarted;
		data["Team"] = SelectedTeamNumber;
		data["SeenEvents"] = new ArrayList(seenEventIds);
		data["GamesStarted"] = new Hashtable(gamesStartedToReport);
		data["GamesReportedDay"] = gamesReportedForDay;
		return MiniJSON.JsonEncode(data);
	}

	public void LoadFromJSON(string json)
	{
		Hashtable data = json != null ? MiniJSON.JsonDecode(json) as Hashtable : null;
		if (data != null)
		{
			IsPlayingHeadToHeadMode = Convert.ToBoolean(data["HeadToHead"]);
			IsPlayingDailyChallengeMode = Convert.ToBoolean(data["DailyChallenge"]);
			IsPlayingPackEvent = Convert.ToBoolean(data["PackEvent"]);
			IsPlayingBikePartsEvent = Convert.ToBoolean(data["BikePartsEvent"]);
			IsPlayingCompetitionEvent = Convert.ToBoolean(data["CompetitionEvent"]);
			MultiplayerGameStarted = Convert.ToBoolean(data["Started"]);
			SelectedTeamNumber = Convert.ToInt32(data["Team"]);
			foreach (object id in (IList)data["SeenEvents"])
			{
				seenEventIds.Add(Convert.ToInt32(id));
			}
			foreach (DictionaryEntry entry in (Hashtable)data["GamesStarted"])
			{
				gamesStartedToReport[entry.Key.ToString()] = Convert.ToInt32(entry.Value);
			}
			gamesReportedForDay = Convert.ToInt32(data["GamesReportedDay"]);
		}
		SetSelectedTeam(SelectedTeamNumber);
	}

	#endregion
}
