using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selrolor.TdF;
using TdF.Player;
using TdF.ResourcesManagement;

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
	/// <summary>The stage of the race about to be played, and its competition's rules.</summary>
	public EtapeData CurrentEtapeData;
	public CompetitionType CurrentCompetitionType;

	public Dictionary<TournamentType, MultiEventData> MultiEventsData = new Dictionary<TournamentType, MultiEventData>();
	public MultiEventData SelectedMultiEventData;
	public CompetitionEventData CurrentCompetitionEventData;
	public PackEventData CurrentPackEventData;
	public BikePartsEventData CurrentBikePartsEventData;
	public DailyChallengeData CurrentDailyChallengeData;

	private List<string> seenEventIds = new List<string>();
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

	#region Events

	/// <summary>
	/// The player's weekly and one-day events, pack event and daily challenge: the ones running now take the place of those
	/// that are over, except an event he raced in, which waits for its rewards.
	/// </summary>
	public void UpdateEventsData()
	{
		DateTime now = ServerTime.Now;
		GameDataManager data = Singleton<GameDataManager>.Instance;
		UpdateMultiEventData(TournamentType.STANDARD, data.WeeklyEventStaticDataList, now);
		UpdateMultiEventData(TournamentType.ONE_DAY_EVENT, data.OneDayEventsStaticDataList, now);
		PackEventStaticData packEvent = data.PackEventsStaticDataList.Find(e => e.IsRunning(now));
		if (CurrentPackEventData == null && packEvent != null)
		{
			CurrentPackEventData = new PackEventData(packEvent);
		}
		DailyChallengeStaticData challenge = data.DailyChallengesStaticDataList.Find(e => e.IsRunning(now));
		if (challenge != null && (CurrentDailyChallengeData == null || CurrentDailyChallengeData.StaticData != challenge))
		{
			CurrentDailyChallengeData = new DailyChallengeData(challenge);
		}
	}

	private void UpdateMultiEventData(TournamentType type, List<MultiEventStaticData> events, DateTime now)
	{
		if (!IsPlayerEventOutdated(type) || (MultiEventsData.ContainsKey(type) && MultiEventsData[type].IsStarted))
		{
			return;
		}
		MultiEventStaticData running = events.Find(e => e.IsRunning(now));
		MultiEventsData.Remove(type);
		if (running != null)
		{
			MultiEventData multiEvent = new MultiEventData();
			multiEvent.Init(running, type);
			MultiEventsData[type] = multiEvent;
		}
	}

	public bool IsPlayerEventOutdated(TournamentType type)
	{
		MultiEventData multiEvent;
		return !MultiEventsData.TryGetValue(type, out multiEvent) || multiEvent.StaticData == null || multiEvent.StaticData.EndTime <= ServerTime.Now;
	}

	/// <summary>
	/// An event of the player's that is over: his final ranks give their rewards, then the running event (if any) follows. An end
	/// that can't be settled yet (its boards not archived on the server, the prizes not given) leaves the event, to be paid later.
	/// </summary>
	public void FinishMultiEvent(TournamentType type, Action callback)
	{
		MultiEventData multiEvent = MultiEventsData[type];
		bool failed = false;
		multiEvent.FetchLeaderboardsFromStaticData(() =>
		{
			if (failed)
			{
				callback();
				return;
			}
			multiEvent.FetchCurrentLeaderboardsRanks(() => multiEvent.ClaimRewardsAndFinish(success =>
			{
				if (!success && multiEvent.GetJerseyRewards(multiEvent.YellowRank, multiEvent.GreenRank, multiEvent.PolkaRank).Count > 0)
				{
					callback();
					return;
				}
				MultiEventsData.Remove(type);
				UpdateEventsData();
				Save(true);
				callback();
			}));
		}, ex => failed = true);
	}

	/// <summary>The most points of that jersey the player's five riders can take on the event's stage.</summary>
	public int MaxGainedPointsInStage(MultiEventData multiEvent, JerseyType jersey)
	{
		EtapeStaticData etape = FindStage(multiEvent.StaticData.EtapeId);
		int points = 0;
		foreach (EtapeGateStaticData gate in etape.EtapeGatesStaticData)
		{
			for (int rank = 1; rank <= 5; rank++)
			{
				points += jersey == JerseyType.SPRINT_RANKING_JERSEY ? StatisticsHelper.SprintPointForGate(etape, gate, rank, (int)multiEvent.StaticData.Type)
					: StatisticsHelper.MountainPointForGate(etape, gate, rank, (int)multiEvent.StaticData.Type);
			}
		}
		return points;
	}

	public void LaunchMultiEventStage(MultiEventData multiEvent)
	{
		SelectedMultiEventData = multiEvent;
		multiEvent.StartEvent();
		multiEvent.LaunchStage();
		StartEventRace(false, false, false, multiEvent.StaticData.EtapeId, multiEvent.StaticData.StaminaCost);
	}

	public bool DailyChallengeIsOngoing()
	{
		UpdateEventsData();
		return !IsDailyChallengeOutdated();
	}

	public bool IsDailyChallengeOutdated()
	{
		return CurrentDailyChallengeData == null || CurrentDailyChallengeData.StaticData.EndTime <= ServerTime.Now;
	}

	public void LaunchDailyChallengeStage()
	{
		StartEventRace(true, false, false, CurrentDailyChallengeData.StaticData.EtapeId, CurrentDailyChallengeData.StaticData.StaminaCost);
	}

	public TimeSpan GetPackEventTimeLeft()
	{
		return CurrentPackEventData != null ? CurrentPackEventData.StaticData.EndTime - ServerTime.Now : TimeSpan.Zero;
	}

	public void LaunchPackEventStage()
	{
		StartEventRace(false, true, false, CurrentPackEventData.StaticData.EtapeId, CurrentPackEventData.StaticData.StaminaCost);
	}

	/// <summary>The pack the player's score won is opened into his inventory, and the pack event is over for him.</summary>
	public void ClaimPackEventsRewardsAndFinish(Action<bool> callback, PackOpenModalController packOpenModal)
	{
		PackEventData packEvent = CurrentPackEventData;
		ShopPackItem pack = packEvent.GetWonPack();
		CurrentPackEventData = null;
		if (pack == null)
		{
			Save(true);
			callback(true);
			return;
		}
		ShopPackReward reward = new ShopPackReward(pack.GenerateCyclistReward(), pack.GenerateBikePartsReward(), pack.GenerateSoftCurrencyReward(), 0);
		Singleton<PlayerInventory>.Instance.AddItems(reward.GenerateItemCollection(), delegate(bool added) {
			Save(true);
			packOpenModal.setData(pack.NameLocId, pack.RarityId, reward);
			packOpenModal.Open();
			PacksController.SendPackRewardAnalytics(pack, reward);
			callback(added);
		}, delegate(Exception ex) {
			CurrentPackEventData = packEvent;
			callback(false);
		});
	}

	public DateTime CompetitionEventEndDate()
	{
		if (CurrentCompetitionEventData != null)
		{
			return CurrentCompetitionEventData.StaticData.EndTime;
		}
		CompetitionEventStaticData running = RunningCompetitionEvent();
		return running != null ? running.EndTime : DateTime.MinValue;
	}

	public bool IsCompetitionEventOutdated()
	{
		return CompetitionEventEndDate() <= ServerTime.Now;
	}

	public bool CompetitionEventIsOngoing()
	{
		return CurrentCompetitionEventData != null && !IsCompetitionEventOutdated();
	}

	/// <summary>The player takes part in the competition event running now.</summary>
	public void StartCompetitionEvent()
	{
		CompetitionEventStaticData running = RunningCompetitionEvent();
		if (running != null && (CurrentCompetitionEventData == null || CurrentCompetitionEventData.StaticData != running))
		{
			CurrentCompetitionEventData = new CompetitionEventData(running);
		}
		if (CurrentCompetitionEventData != null)
		{
			CurrentCompetitionEventData.IsStarted = true;
			Save(true);
		}
	}

	private CompetitionEventStaticData RunningCompetitionEvent()
	{
		DateTime now = ServerTime.Now;
		return Singleton<GameDataManager>.Instance.CompetitionEventStaticDataList.Find(e => e.IsRunning(now));
	}

	public void UpdateCompetitionEventData()
	{
		if (CurrentCompetitionEventData != null)
		{
			CurrentCompetitionEventData.UpdateDailyGoal();
		}
	}

	public void ClaimCompetitionEventRewardsAndFinish(Action<bool> callback)
	{
		if (CurrentCompetitionEventData != null && CurrentCompetitionEventData.AreThereWholeCompetitionRewardsToClaim())
		{
			CurrentCompetitionEventData.ClaimWholeCompetitionRewards(callback);
		}
		else
		{
			callback(true);
		}
	}

	public void LaunchCompetitionEventStage()
	{
		CurrentCompetitionEventData.UpdateDailyGoal();
		long etapeId = CurrentCompetitionEventData.NextEtapeId();
		StartEventRace(false, false, true, etapeId, CurrentCompetitionEventData.StaticData.StaminaCost);
	}

	/// <summary>The player's chosen team races the event's stage, for its stamina.</summary>
	private void StartEventRace(bool dailyChallenge, bool packEvent, bool competitionEvent, long etapeId, int staminaCost)
	{
		IsPlayingHeadToHeadMode = false;
		IsPlayingDailyChallengeMode = dailyChallenge;
		IsPlayingPackEvent = packEvent;
		IsPlayingBikePartsEvent = false;
		IsPlayingCompetitionEvent = competitionEvent;
		MultiplayerGameStarted = true;
		StartMultiplayerWithCorrectTeam(SelectedTeamNumber, true, false);
		Singleton<GameDataManager>.Instance.PlayerStateData.ConsumeTourTicket(staminaCost, false);
		PrepareRace(etapeId, null);
		Save(true);
	}

	/// <summary>
	/// The race to come: its stage, and the teams of the game named after players; with a head-to-head rival, the first of them
	/// is his, in his jersey (his own riders when he is a player).
	/// </summary>
	public void PrepareRace(long etapeId, HeadToHeadRivalData rival)
	{
		GameDataManager data = Singleton<GameDataManager>.Instance;
		CompetitionStaticData competition = data.CareerStaticData.Competitions.Find(c => c.EtapeStaticDataList.Exists(e => e.EtapeId == etapeId));
		CurrentEtapeData = new EtapeData(FindStage(etapeId));
		CurrentCompetitionType = competition.Type;
		CurrentMultiplayerOpponents.Clear();
		for (int i = 0; i < data.TeamsStaticDataList.Count; i++)
		{
			bool isRival = rival != null && i == 0;
			TeamData team = new TeamData(data.TeamsStaticDataList[i], false, isRival, null, isRival && rival.Jersey > 0 ? rival.Jersey : -1);
			if (isRival && rival.Team != null)
			{
				// A player races with his own riders, fresh, under his name.
				team = new TeamData(null, false, true, rival.Team.Cyclists, team.JerseyId);
				team.Reset();
			}
			team.MultiplayerOpponentName = isRival ? rival.Name : data.TournamentsFakePlayerList[i % data.TournamentsFakePlayerList.Count].Name;
			CurrentMultiplayerOpponents.Add(team);
		}
	}

	public static EtapeStaticData FindStage(long etapeId)
	{
		return Singleton<GameDataManager>.Instance.CareerStaticData.Competitions.SelectMany(c => c.EtapeStaticDataList).First(e => e.EtapeId == etapeId);
	}

	#endregion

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
		data["MultiEvents"] = new ArrayList(MultiEventsData.Values.Where(e => e.StaticData != null).Select(e => e.SaveToJSON()).ToList());
		data["CompetitionEventData"] = CurrentCompetitionEventData != null ? CurrentCompetitionEventData.SaveToJSON() : null;
		data["PackEventData"] = CurrentPackEventData != null ? CurrentPackEventData.SaveToJSON() : null;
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
				seenEventIds.Add(id.ToString());
			}
			foreach (DictionaryEntry entry in (Hashtable)data["GamesStarted"])
			{
				gamesStartedToReport[entry.Key.ToString()] = Convert.ToInt32(entry.Value);
			}
			gamesReportedForDay = Convert.ToInt32(data["GamesReportedDay"]);
			if (data.ContainsKey("MultiEvents"))
			{
				foreach (object eventJson in (IList)data["MultiEvents"])
				{
					MultiEventData multiEvent = new MultiEventData();
					multiEvent.LoadFromJSON(eventJson.ToString());
					if (multiEvent.StaticData != null)
					{
						MultiEventsData[multiEvent.TournamentType] = multiEvent;
					}
				}
				CurrentCompetitionEventData = CompetitionEventData.FromJSON(data["CompetitionEventData"] as string);
				CurrentPackEventData = PackEventData.FromJSON(data["PackEventData"] as string);
			}
		}
		SetSelectedTeam(SelectedTeamNumber);
	}

	#endregion
}
