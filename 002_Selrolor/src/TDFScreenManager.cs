using System;
using System.Collections;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Selrolor.FenvaLin;
using Selrolor.WheelOfFortune.Examples;
using TdF.Localization;
using TdF.Player;
using TdF.ResourcesManagement;
using TdF.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's screen manager: the hub and the screens and modals the menus open, the top bar, and the screen to
/// show when the menu scene loads.
/// </summary>
public class TDFScreenManager : ScreenManager
{
	public enum ScreenToRedirectType
	{
		MAIN,
		STAGE,
		HEAD_TO_HEAD,
		DAILY_CHALLENGE,
		PACK_EVENT,
		BIKE_PARTS_EVENT,
		COMPETITION_EVENT,
		WEEKLY_EVENT
	}

	public static ScreenToRedirectType SCREEN_TO_REDIRECT = ScreenToRedirectType.MAIN;

	public TopUI topUI;
	public MainScreen MainScreen;
	public AbstractScreen CareerScreen;
	public AbstractScreen StageScreen;
	public AbstractScreen LeaguesScreen;
	public AbstractScreen ShopScreen;
	public AbstractScreen EventsScreen;
	public AbstractScreen DailyChallengeScreen;
	public AbstractScreen SpecialEventsScreen;
	public WheelOfFortuneScreen WheelOfFortuneScreen;
	public IAPGrantedClaimModal IAPGrantedClaimModal;
	public AbstractScreen TeamManagment;
	public TeamWidget TeamWidget;
	public AbstractScreen CyclistDetailScreen;
	public AbstractScreen TeamNameChangeScreen;
	public BuyJerseyModal BuyJerseyModal;
	public Selrolor.TdF.UpgradePopup UpgradePopup;
	public AbstractModalController RateAppModal;
	public DisappearingMessageModal DisappearingMessageModal;
	public LevelUpModalController LevelUpModal;

	void Start()
	{
		if (TutorialController.StartIngameTutorialIfNeeded(GetComponentsInChildren<AbstractOutgameTutorialScenario>(true)))
			return;
		AbstractScreen first = MainScreen;
		if (SCREEN_TO_REDIRECT == ScreenToRedirectType.HEAD_TO_HEAD && LeaguesScreen != null)
			first = LeaguesScreen;
		else if (SCREEN_TO_REDIRECT == ScreenToRedirectType.DAILY_CHALLENGE && DailyChallengeScreen != null)
			first = DailyChallengeScreen;
		else if (SCREEN_TO_REDIRECT == ScreenToRedirectType.COMPETITION_EVENT && SpecialEventsScreen != null)
			first = SpecialEventsScreen;
		else if ((SCREEN_TO_REDIRECT == ScreenToRedirectType.WEEKLY_EVENT || SCREEN_TO_REDIRECT == ScreenToRedirectType.PACK_EVENT) && EventsScreen != null)
			first = EventsScreen;
		if (SCREEN_TO_REDIRECT == ScreenToRedirectType.STAGE && StageScreen != null && Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition() != null)
		{
			// Back from a stage: its competition's stages, with the stage's results, on the way hub > career > stages.
			Change(MainScreen);
			Change(CareerScreen);
			(StageScreen as StagesScreen).ShowResultsIfNeeded();
			first = StageScreen;
		}
		SCREEN_TO_REDIRECT = ScreenToRedirectType.MAIN;
		// Back from the screen the race returns to leads to the hub.
		if (currentScreen == null)
			Change(MainScreen);
		Change(first);
		ShowLevelUpIfNeeded();
	}

	/// <summary>
	/// The levels the player reached and whose rewards he has not claimed: the level-up modal shows their rewards and a
	/// stamina refill.
	/// </summary>
	public void ShowLevelUpIfNeeded()
	{
		PlayerStateData playerState = Singleton<GameDataManager>.Instance.PlayerStateData;
		if (playerState.LastRewardedLevel >= playerState.Level)
			return;
		int level = playerState.Level;
		int hardCurrency = 0, teamSlots = 0, trainingSlots = 0;
		LevelStaticData.LevelRewards[] levelsRewards = Singleton<GameDataManager>.Instance.LevelStaticData.RewardsForLevels;
		for (int reached = Math.Max(playerState.LastRewardedLevel + 1, 2); reached <= level && reached - 2 < levelsRewards.Length; reached++)
		{
			LevelStaticData.LevelRewards reward = levelsRewards[reached - 2];
			hardCurrency += reward.HardCurrency;
			teamSlots += reward.TeamSlots;
			trainingSlots += reward.TrainingSlots;
		}
		ItemsCollection rewards = new ItemsCollection();
		rewards.Add("C_HARD", (uint)hardCurrency);
		PlayerInventory inventory = Singleton<PlayerInventory>.Instance;
		AddSlotsReward(rewards, Singleton<ItemDatabase>.Instance.GetTeamSlotsList(), inventory.LastUnlockedTeamSlot(), teamSlots);
		AddSlotsReward(rewards, Singleton<ItemDatabase>.Instance.GetTrainingSlotsList(), inventory.GetTrainingSlotsNumber(), trainingSlots);
		LevelUpModal.PrepareToShow(level, rewards, delegate {
			playerState.LastRewardedLevel = level;
			Singleton<PlayerProfile>.Instance.SavePlayerStateData();
		}, Singleton<GameDataManager>.Instance.TourTicketStaticData.MaxTickets);
		OpenInteractiveElement(LevelUpModal);
	}

	/// <summary>The slots item ("TeamSlot_N", "TrainingSlots_N") that gives as many more slots.</summary>
	private static void AddSlotsReward(ItemsCollection rewards, List<InventoryItem> slotItems, int slots, int moreSlots)
	{
		InventoryItem item = slotItems.Find(i => Convert.ToInt32(i.belviniaItem.Properties["slots"]) == slots + moreSlots);
		if (moreSlots > 0 && item != null)
			rewards.Add(item.label, 1);
	}

	/// <summary>
	/// Popups open by themselves only over the hub.
	/// </summary>
	public static bool ArePopupsAllowed()
	{
		TDFScreenManager manager = Instance as TDFScreenManager;
		return manager != null && manager.currentScreen != null && manager.currentScreen == manager.MainScreen;
	}

	/// <summary>The team screen at one of its tabs (TeamManagmentScreen.TEAM_TAB...).</summary>
	public void ToTeam(int tab)
	{
		Change(TeamManagment);
		((TeamManagmentScreen)TeamManagment).ShowTab(tab);
	}

	public void GoToTeamNameChangeScreen()
	{
		Change(TeamNameChangeScreen);
	}

	public void refreshUI()
	{
		topUI.refresh();
	}

	public void updateUI()
	{
		topUI.refresh();
		topUI.RefreshClanGoal();
	}

	public void ShowServerErrorPopup()
	{
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		ConfirmModal.Setup(localization.GetLocalizedString("ID_SERVER_ERROR_TITLE"), localization.GetLocalizedString("ID_SERVER_ERROR_DESCRIPTION"),
			localization.GetLocalizedString("ID_OK"), string.Empty, null, true, false, true, true);
	}

	public void CheckBelviniaMaintenance()
	{
		StartCoroutine(CheckMaintenance());
	}

	private IEnumerator CheckMaintenance()
	{
		IMaintenanceInfoProvider provider = Registry.MaintenanceInfoProvider;
		yield return provider.GetInfo();
		if (provider.Info != null && provider.Info.IsMaintenanceInProgress(ServerTime.Now))
		{
			LocalizationManager localization = Singleton<LocalizationManager>.Instance;
			ConfirmModal.Setup(localization.GetLocalizedString("ID_MAINTENANCE_TITLE"), localization.GetLocalizedString("ID_MAINTENANCE_DESCRIPTION"),
				localization.GetLocalizedString("ID_OK"), string.Empty, delegate(bool confirmed) {
					SceneManager.LoadScene("StartScene");
				}, true, false, true, true);
		}
	}
}
