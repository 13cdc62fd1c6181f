using System.Collections.Generic;
using Selrolor.TdF;
using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The events: a tab for the weekly event and one for the one-day event (their rankings, the player's ranks and prizes, his races
/// and their rewards, and a race), a tab for the pack event (its start screen, then its rewards when it is over), and the ways to
/// the competition event and the daily challenge.
/// </summary>
public class EventsScreen : AbstractScreen
{
	public enum EventTab
	{
		WEEKLY,
		ONE_DAY,
		PACK
	}

	private static readonly TournamentType[] TabTournamentTypes = { TournamentType.STANDARD, TournamentType.ONE_DAY_EVENT };

	[SerializeField] private List<GameObject> tabPanels;
	[SerializeField] private List<Button> tabButtons;
	[SerializeField] private List<TextMeshProUGUI> participationsLabels;
	[SerializeField] private List<Button> claimParticipationButtons;
	[SerializeField] private List<Button> playButtons;
	[SerializeField] private List<WeeklyEventMultiplayerRanking> rankings;
	[SerializeField] private List<WeeklyEventMyRanksScreen> myRanks;
	[SerializeField] private PackEventStartScreen packEventStartScreen;
	[SerializeField] private PackEventRewardsScreen packEventRewardsScreen;

	/// <summary>The tab shown last, shown again when the player comes back from an event's race.</summary>
	private static EventTab currentTab = EventTab.WEEKLY;

	private MultiplayerStateData MultiplayerData
	{
		get { return Singleton<GameDataManager>.Instance.MultiplayerStateData; }
	}

	public override void TransitionIn()
	{
		base.TransitionIn();
		MultiplayerData.UpdateEventsData();
		foreach (TournamentType type in TabTournamentTypes)
		{
			if (MultiplayerData.MultiEventsData.ContainsKey(type) && MultiplayerData.IsPlayerEventOutdated(type))
			{
				MultiplayerData.FinishMultiEvent(type, delegate { ShowTab(currentTab); });
			}
		}
		ShowTab(currentTab);
	}

	public override AbstractScreen CustomPrevScreen()
	{
		return screenManager.PreviousScreen() ?? ((TDFScreenManager)screenManager).MainScreen;
	}

	public void WeeklyEventTapped()
	{
		ShowTab(EventTab.WEEKLY);
	}

	public void OneDayEventTapped()
	{
		ShowTab(EventTab.ONE_DAY);
	}

	public void PackEventTapped()
	{
		ShowTab(EventTab.PACK);
	}

	public void CompetitionEventTapped()
	{
		screenManager.Change(((TDFScreenManager)screenManager).SpecialEventsScreen);
	}

	public void DailyChallengeTapped()
	{
		GoToDailyChallengeLVL2();
	}

	/// <summary>The daily challenge's screen, when a challenge runs now.</summary>
	public bool GoToDailyChallengeLVL2()
	{
		if (!MultiplayerData.DailyChallengeIsOngoing())
		{
			return false;
		}
		screenManager.Change(((TDFScreenManager)screenManager).DailyChallengeScreen);
		return true;
	}

	private void ShowTab(EventTab tab)
	{
		currentTab = tab;
		for (int i = 0; i < tabPanels.Count; i++)
		{
			tabPanels[i].SetActive(i == (int)tab);
			tabButtons[i].interactable = i != (int)tab;
		}
		if (tab == EventTab.PACK)
		{
			ShowPackEvent();
			return;
		}
		MultiEventData multiEvent = CurrentMultiEvent();
		RefreshMultiEvent();
		if (multiEvent != null && !MultiplayerData.IsPlayerEventOutdated(multiEvent.TournamentType))
		{
			// A player without scores yet is in the rankings from the start, at 0.
			multiEvent.FetchCurrentLeaderboardsAndRanks(delegate {
				if (multiEvent.YellowScore < 0 || multiEvent.GreenScore < 0 || multiEvent.PolkaScore < 0)
				{
					multiEvent.SubmitZeroScores();
				}
				rankings[(int)tab].ForceRefresh();
				myRanks[(int)tab].ForceRefresh();
			});
		}
	}

	private MultiEventData CurrentMultiEvent()
	{
		MultiEventData multiEvent;
		return currentTab != EventTab.PACK && MultiplayerData.MultiEventsData.TryGetValue(TabTournamentTypes[(int)currentTab], out multiEvent) ? multiEvent : null;
	}

	private void RefreshMultiEvent()
	{
		int tab = (int)currentTab;
		MultiEventData multiEvent = CurrentMultiEvent();
		bool running = multiEvent != null && !MultiplayerData.IsPlayerEventOutdated(multiEvent.TournamentType);
		participationsLabels[tab].text = running ? Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_EVENT_RACES") + ": " + multiEvent.StageParticipations + "/" + multiEvent.StaticData.MaxStageParticipations
			: Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_NO_EVENT");
		rankings[tab].gameObject.SetActive(running);
		myRanks[tab].gameObject.SetActive(running);
		claimParticipationButtons[tab].gameObject.SetActive(running && multiEvent.GetParticipationRewardToClaim() != null);
		playButtons[tab].interactable = running && multiEvent.CanLaunchStage();
	}

	public void PlayEventTapped()
	{
		MultiEventData multiEvent = CurrentMultiEvent();
		if (multiEvent == null || MultiplayerData.IsPlayerEventOutdated(multiEvent.TournamentType) || !multiEvent.CanLaunchStage())
		{
			return;
		}
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
		if (Singleton<GameDataManager>.Instance.PlayerStateData.TourTickets >= multiEvent.StaticData.StaminaCost)
		{
			MultiplayerData.LaunchMultiEventStage(multiEvent);
			SceneRedirector.LoadScene("Gameplay", "gameplay-scene");
		}
		else
		{
			ShowNotEnoughStamina();
		}
	}

	public void ClaimParticipationRewardTapped()
	{
		MultiEventData multiEvent = CurrentMultiEvent();
		if (multiEvent != null)
		{
			Singleton<SoundManager>.Instance.PlaySound("CLAIM_REWARD", false);
			multiEvent.ClaimParticipationReward(delegate {
				((TDFScreenManager)screenManager).topUI.refresh();
				RefreshMultiEvent();
			});
		}
	}

	private void ShowNotEnoughStamina()
	{
		screenManager.NotEnoughStaminaModal.SetModalType();
		screenManager.NotEnoughStaminaModal.confirmCallback = delegate { };
		screenManager.OpenInteractiveElement(screenManager.NotEnoughStaminaModal);
	}

	/// <summary>The pack event's start screen while it runs; once it is over, the pack won, to claim.</summary>
	private void ShowPackEvent()
	{
		PackEventData packEvent = MultiplayerData.CurrentPackEventData;
		bool over = packEvent != null && MultiplayerData.GetPackEventTimeLeft().TotalSeconds <= 0;
		packEventStartScreen.gameObject.SetActive(packEvent != null && !over);
		packEventRewardsScreen.gameObject.SetActive(over);
		if (over)
		{
			packEventRewardsScreen.Setup(delegate { ((TDFScreenManager)screenManager).topUI.refresh(); }, packEvent.GetWonPack(), packEvent.StaticData);
		}
		else if (packEvent != null)
		{
			packEventStartScreen.Setup(packEvent, ShowPackEvent);
		}
	}
}
