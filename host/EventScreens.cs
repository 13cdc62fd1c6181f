using System.Collections.Generic;
using System.Reflection;
using Selrolor.TdF;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene's events: the events screen (weekly, one-day and pack event tabs), the competition event's and the daily
/// challenge's screens, the rows, tabs and prefabs their rankings use, and the hub's Events tile, wired as the scene wires them.
/// The prefabs wait under an inactive holder, as the scene keeps them.
/// </summary>
public static class EventScreens
{
	public static void Setup(GameObject root, TDFScreenManager screenManager)
	{
		GameObject prefabs = MainMenuScene.Child(root, "EventPrefabs");
		prefabs.SetActive(false);

		EventsScreen events = MainMenuScene.Child(root, "EventsScreen").AddComponent<EventsScreen>();
		UnityAction[] tabs = { events.WeeklyEventTapped, events.OneDayEventTapped, events.PackEventTapped };
		string[] names = { "WeeklyEvent", "OneDayEvent", "PackEvent" };
		for (int i = 0; i < tabs.Length; i++)
		{
			MainMenuScene.Get<List<Button>>(events, "tabButtons").Add(MainMenuScene.AddButton(events.gameObject, names[i] + "Tab", tabs[i]));
			MainMenuScene.Get<List<GameObject>>(events, "tabPanels").Add(MainMenuScene.Child(events.gameObject, names[i]));
		}
		MainMenuScene.AddButton(events.gameObject, "CompetitionEventButton", events.CompetitionEventTapped);
		MainMenuScene.AddButton(events.gameObject, "DailyChallengeButton", events.DailyChallengeTapped);
		List<GameObject> panels = MainMenuScene.Get<List<GameObject>>(events, "tabPanels");
		SetupMultiEvent(events, panels[0], TournamentType.STANDARD, prefabs);
		SetupMultiEvent(events, panels[1], TournamentType.ONE_DAY_EVENT, prefabs);
		SetupPackEvent(events, panels[2], prefabs);
		MainMenuScene.Wire(screenManager, "EventsScreen", events);
		MainMenuScene.Wire(screenManager, "SpecialEventsScreen", SetupSpecialEvents(root, prefabs));
		MainMenuScene.Wire(screenManager, "DailyChallengeScreen", SetupDailyChallenge(root));

		// While the lock shows, it covers the tile.
		Transform tile = screenManager.MainScreen.transform.Find("EventsTile");
		GameObject eventsLock = tile.Find("Locked").gameObject;
		tile.gameObject.AddComponent<Image>();
		tile.gameObject.AddComponent<Button>().onClick.AddListener(delegate {
			if (!eventsLock.activeSelf)
				screenManager.Change(events);
		});
	}

	// An event's tab: its rankings with their jersey tabs and rows, the player's ranks with the prize tiers, his races, the
	// participation reward to claim and the race's button.
	static void SetupMultiEvent(EventsScreen events, GameObject panel, TournamentType type, GameObject prefabs)
	{
		WeeklyEventMultiplayerRanking ranking = MainMenuScene.Child(panel, "Rankings").AddComponent<WeeklyEventMultiplayerRanking>();
		ranking.TournamentType = type;
		ranking.teamButtonList.Add(Tab(ranking.gameObject, "YellowTab", ranking.ShowYellowRanking));
		ranking.teamButtonList.Add(Tab(ranking.gameObject, "GreenTab", ranking.ShowGreenRanking));
		ranking.teamButtonList.Add(Tab(ranking.gameObject, "PolkaTab", ranking.ShowPolkaRanking));
		InfiniteVerticalScroll rows = MainMenuScene.Child(ranking.gameObject, "Rows").AddComponent<InfiniteVerticalScroll>();
		GameObject content = MainMenuScene.Child(rows.gameObject, "Content");
		content.AddComponent<VerticalLayoutGroup>();
		MainMenuScene.Wire(rows, "content", content.transform);
		RankingDetailContainer row = MainMenuScene.Child(prefabs, "RankingRow").AddComponent<RankingDetailContainer>();
		row.gameObject.AddComponent<LayoutElement>().minHeight = 60f;
		MainMenuScene.Wire(rows, "prefab", row.transform);
		MainMenuScene.Wire(ranking, "rowContainer", rows);

		WeeklyEventMyRanksScreen myRanks = MainMenuScene.Child(panel, "MyRanks").AddComponent<WeeklyEventMyRanksScreen>();
		myRanks.TournamentType = type;
		foreach (string jersey in new[] { "YellowPrizes", "GreenPrizes", "PolkaPrizes" })
		{
			GameObject tiers = MainMenuScene.Child(myRanks.gameObject, jersey);
			var labels = new WeeklyEventMyRanksScreen.JerseyRankLabels();
			foreach (FieldInfo field in typeof(WeeklyEventMyRanksScreen.JerseyRankLabels).GetFields())
			{
				GameObject label = MainMenuScene.Child(tiers, field.Name);
				field.SetValue(labels, field.FieldType == typeof(Image) ? (object)label.AddComponent<Image>() : label.AddComponent<TextMeshProUGUI>());
			}
			myRanks.JerseyRankLabelsList.Add(labels);
		}

		MainMenuScene.Get<List<WeeklyEventMultiplayerRanking>>(events, "rankings").Add(ranking);
		MainMenuScene.Get<List<WeeklyEventMyRanksScreen>>(events, "myRanks").Add(myRanks);
		MainMenuScene.Get<List<TextMeshProUGUI>>(events, "participationsLabels").Add(MainMenuScene.Child(panel, "Participations").AddComponent<TextMeshProUGUI>());
		MainMenuScene.Get<List<Button>>(events, "claimParticipationButtons").Add(MainMenuScene.AddButton(panel, "ClaimButton", events.ClaimParticipationRewardTapped));
		MainMenuScene.Get<List<Button>>(events, "playButtons").Add(MainMenuScene.AddButton(panel, "PlayButton", events.PlayEventTapped));
	}

	// The pack event's start screen (its packs view and Let's go) and its rewards screen (the pack won and claim).
	static void SetupPackEvent(EventsScreen events, GameObject panel, GameObject prefabs)
	{
		PackEventStartScreen start = MainMenuScene.Child(panel, "Start").AddComponent<PackEventStartScreen>();
		PackEventPacksView packs = MainMenuScene.Child(prefabs, "Packs").AddComponent<PackEventPacksView>();
		MainMenuScene.Wire(packs, "packViewPrefab", MainMenuScene.Child(prefabs, "Pack").AddComponent<PackEventPackView>());
		MainMenuScene.Wire(start, "packsViewPrefab", packs.gameObject);
		MainMenuScene.AddButton(start.gameObject, "LetsGoButton", start.LetsButtonTapped);
		PackEventRewardsScreen rewards = MainMenuScene.Child(panel, "Rewards").AddComponent<PackEventRewardsScreen>();
		ButtonOn(MainMenuScene.Get<GameObject>(rewards, "claimButton"), rewards.ClaimRewards);
		MainMenuScene.Wire(events, "packEventStartScreen", start);
		MainMenuScene.Wire(events, "packEventRewardsScreen", rewards);
	}

	static SpecialEventsScreen SetupSpecialEvents(GameObject root, GameObject prefabs)
	{
		SpecialEventsScreen special = MainMenuScene.Child(root, "SpecialEventsScreen").AddComponent<SpecialEventsScreen>();
		ButtonOn(MainMenuScene.Get<GameObject>(special, "goButton"), special.OnLaunchStage);
		ButtonOn(MainMenuScene.Get<GameObject>(special, "claimButton"), special.ClaimEventReward);
		ButtonOn(MainMenuScene.Get<GameObject>(special, "continueButton"), special.ContinueButtonClicked);
		MainMenuScene.Wire(special, "rankingRowPrefab", MainMenuScene.Child(prefabs, "SpecialEventRankingRow").AddComponent<SpecialEventRankingRow>().gameObject);
		GameObject spacing = MainMenuScene.Child(prefabs, "Spacing");
		MainMenuScene.Child(spacing, "Dots");
		MainMenuScene.Wire(special, "spacingRowPrefab", spacing);
		List<TeamButtonsTabs> rankingTabs = MainMenuScene.Get<List<TeamButtonsTabs>>(special, "rankingButtons");
		rankingTabs.Add(Tab(special.gameObject, "TimeTab", special.TappedTimeRankingButton));
		rankingTabs.Add(Tab(special.gameObject, "SprintTab", special.TappedSprintRankingButton));
		rankingTabs.Add(Tab(special.gameObject, "MountainTab", special.TappedMountainRankingButton));
		for (int i = 1; i <= 3; i++)
		{
			GameObject goal = MainMenuScene.Child(special.gameObject, "DailyGoal" + i);
			MainMenuScene.Get<List<TextMeshProUGUI>>(special, "dailyGoalLabels").Add(MainMenuScene.Child(goal, "Wins").AddComponent<TextMeshProUGUI>());
			MainMenuScene.Get<List<TextMeshProUGUI>>(special, "dailyGoalRewardLabels").Add(MainMenuScene.Child(goal, "Reward").AddComponent<TextMeshProUGUI>());
			MainMenuScene.Get<List<Image>>(special, "dailyGoalRewardIcons").Add(MainMenuScene.Child(goal, "RewardIcon").AddComponent<Image>());
			MainMenuScene.Get<List<Image>>(special, "dailyGoalHighlights").Add(MainMenuScene.Child(goal, "ToClaim").AddComponent<Image>());
		}
		return special;
	}

	static DailyChallengeScreen SetupDailyChallenge(GameObject root)
	{
		DailyChallengeScreen daily = MainMenuScene.Child(root, "DailyChallengeScreen").AddComponent<DailyChallengeScreen>();
		MainMenuScene.AddButton(daily.gameObject, "PlayButton", daily.TryGoToGoGame);
		for (int i = 1; i <= 3; i++)
		{
			GameObject glow = MainMenuScene.Child(daily.gameObject, "TutorialGlow" + i);
			glow.SetActive(false);
			MainMenuScene.Get<List<GameObject>>(daily, "tutorialGlows").Add(glow);
		}
		return daily;
	}

	// A ranking's tab; the scene's listener shows its ranking.
	static TeamButtonsTabs Tab(GameObject parent, string name, UnityAction show)
	{
		GameObject go = MainMenuScene.Child(parent, name);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		UnityEventTools.AddPersistentListener(button.onClick, show);
		TeamButtonsTabs tab = button.gameObject.AddComponent<TeamButtonsTabs>();
		MainMenuScene.Wire(tab, "button", button);
		return tab;
	}

	static void ButtonOn(GameObject go, UnityAction onClick)
	{
		go.AddComponent<Image>();
		go.AddComponent<Button>().onClick.AddListener(onClick);
	}
}
