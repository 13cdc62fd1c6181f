/*
 * Drives the main hub screen. Static flags make launch work run once per process, even when the
 * screen object is recreated: Awake sets up the leagues and sends the launch analytics, and the
 * first LateUpdate handles sign-in, the drag-and-drop tutorial prompt, and the event, promotion,
 * IAP and daily-reward popups. OnEnable, and a one-second unscaled timer in Update, refresh the
 * lock overlays on the hub buttons and the daily-reward glow. Other code calls the public methods
 * to open the career screen, hide objects for the tutorial and find where the career button sits
 * on screen.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using TdF.Dialog;
using TdF.Localization;
using TdF.Shop;
using TMPro;
using UnityEngine;

[ScreenMetadata(10)]
public class MainScreen : AbstractScreen
{	
	
	public TextMeshProUGUI CareerLabel;

	[SerializeField]
	private RectTransform careerButtonRectTrans;

	[SerializeField]
	private MainHubLeaguesButton leaguesButton;
	
	[SerializeField]
	private TextMeshProUGUI SeasonNumber;

	[SerializeField]
	private GameObject dailyRewardGlow;

	[SerializeField]
	private DailyRewardsContainer dailyRewardsContainerInPopup;
	
	[SerializeField]
	private TMPro.TextMeshProUGUI lockedMainHubItem_Upgrades;

	[SerializeField]
	private TMPro.TextMeshProUGUI lockedMainHubItem_Team;

	[SerializeField]
	private TMPro.TextMeshProUGUI lockedMainHubItem_Clubs;

	[SerializeField]
	private TMPro.TextMeshProUGUI lockedMainHubItem_WheelOfFortune;

	[SerializeField]
	private TMPro.TextMeshProUGUI lockedMainHubItem_DailyRewards;

	[SerializeField]
	private TMPro.TextMeshProUGUI lockedMainHubItem_Promotions;

    [SerializeField]
    private TMPro.TextMeshProUGUI lockedMainHubItem_OneOnOne;

	[SerializeField]
	private TMPro.TextMeshProUGUI lockedMainHubItem_Events;

	[SerializeField]
	private TMPro.TextMeshProUGUI lockedMainHubItem_Career;
	
	[SerializeField]
	private List<GameObject> objectsToHideInTutorial;

	[SerializeField]
	private GameObject careerButtonGlow;

	[SerializeField]
	private GameObject eventsButtonGlow;

	[SerializeField]
	private GameObject upgradesButtonGlow;


	/// <summary>
	/// Counts down in unscaled seconds, so the refresh keeps running while Time.timeScale is zero.
	/// The first refresh from Update comes about one second after the screen becomes active.
	/// </summary>
	private float lockedItemsUpdateTimer = 1.0f;

	/// <summary>
	/// These flags are static, so once set they stay true for every later MainScreen instance in
	/// the same run. They are never reset here.
	/// </summary>
	private static bool firstLaunchDone = false;
	private static bool thingsCheckedOnLaunching = false;
	private static bool leaguesInitialized = false;


	#region MonoBehaviour

	/// <summary>
	/// League and head-to-head setup run only on the first Awake of the run. Later instances skip
	/// it because leaguesInitialized is already true.
	/// </summary>
	void Awake(){

		if(!leaguesInitialized){
			Singleton<BelviniaManager>.Instance.SetupLeagues();
			Singleton<BelviniaManager>.Instance.SetupHeadToHead();
			leaguesInitialized = true;

		}

		// The button does nothing while IsOneOneOneAvailable is false. Refresh is called before
		// Change so the leagues screen has current data when it is shown.
		this.leaguesButton.Setup(delegate {
			if(global::TdF.Player.PlayerInventory.IsOneOneOneAvailable()){
				((global::ScreenManager.Instance as global::TDFScreenManager).LeaguesScreen as HeadToHeadLeaguesScreen).Refresh();

				global::ScreenManager.Instance.Change((global::ScreenManager.Instance as global::TDFScreenManager).LeaguesScreen);
			}
		});
		
		
		// Launch analytics, the profile-id save and GameLaunched run once per process, not on
		// every Awake.
		if (!firstLaunchDone) {
			GameAnalytics.NewDesignEvent("TdF:GameLaunched");
			Singleton<GameDataManager>.Instance.MultiplayerStateData.SendAnalyticsEventsIfNeeded();

			float sumOfIAP = Singleton<GameDataManager>.Instance.PlayerStateData.IAPAnalyticsSumOfPurchases;
			// The daily IAP sums are sent only if something was bought and the current profile day
			// has not been reported yet. A later launch on the same day skips this block, and new
			// purchases keep adding up until a later day.
			if(sumOfIAP > 0f && Singleton<GameDataManager>.Instance.PlayerStateData.IAPAnalyticsSentForDay != Singleton<global::TdF.Player.PlayerProfile>.Instance.GetNumberOfDaysFromProfileCreation()){
				string payerType = "PayerType_Unknown";
				float moneySpentOnIAPs = Singleton<GameDataManager>.Instance.PlayerStateData.totalMoneySpentOnIAPs;
				// The bounds are strict: a total of 20 gives Heavy and 20.01 gives Whale, while 1
				// or less, including 0, gives Light.
				if(moneySpentOnIAPs > 20f){
					payerType = "PayerType_Whale";
				} else if(moneySpentOnIAPs > 5f){
					payerType = "PayerType_Heavy";
				} else if(moneySpentOnIAPs > 1f){
					payerType = "PayerType_Middle";
				} else {
					payerType = "PayerType_Light";
				}

				string daysSinceInstall = "Days_Unknown";
				int days = Singleton<global::TdF.Player.PlayerProfile>.Instance.GetNumberOfDaysFromProfileCreation();
				// Each day count maps to one bucket: 8 gives Days_8_15, 31 gives Days_31_90 and 91
				// gives Days_90_Above. A negative count keeps Days_Unknown.
				if(days > 90){
					daysSinceInstall = "Days_90_Above";
				}
				else if(days > 30){
					daysSinceInstall = "Days_31_90";
				}
				else if(days > 15){
					daysSinceInstall = "Days_16_30";
				}
				else if(days > 7){
					daysSinceInstall = "Days_8_15";
				}
				else if(days > 3){
					daysSinceInstall = "Days_4_7";
				}
				else if(days == 3){
					daysSinceInstall = "Days_3";
				}
				else if(days == 2){
					daysSinceInstall = "Days_2";
				}
				else if(days == 1){
					daysSinceInstall = "Days_1";
				}
				else if(days == 0){
					daysSinceInstall = "Days_0";
				}

				// All four events carry the same sum: one split by payer type, one by install age,
				// and both orderings of the combined key.
				GameAnalytics.NewDesignEvent( "IAP:SumSpentPerDay:" + payerType, sumOfIAP );
				GameAnalytics.NewDesignEvent( "IAP:SumSpentPerDay:" + daysSinceInstall, sumOfIAP );
				GameAnalytics.NewDesignEvent( "IAP_SumSpentPerDay:" + payerType + ":" + daysSinceInstall, sumOfIAP );
				GameAnalytics.NewDesignEvent( "IAP_SumSpentPerDay:" + daysSinceInstall + ":" + payerType, sumOfIAP );

				// The sum is cleared and today is recorded before saving, so the same purchases
				// are not reported again on a later launch.
				Singleton<GameDataManager>.Instance.PlayerStateData.IAPAnalyticsSumOfPurchases = 0 ;
				Singleton<GameDataManager>.Instance.PlayerStateData.IAPAnalyticsSentForDay = Singleton<global::TdF.Player.PlayerProfile>.Instance.GetNumberOfDaysFromProfileCreation();
				
				Singleton<GameDataManager>.Instance.PlayerStateData.ShouldBeSaved = true;
				
				Singleton<global::TdF.Player.PlayerProfile>.Instance.SavePlayerStateData(null, true);
			}

			// Whether the once-a-day counters are sent is left to
			// PlayerProfile.ShouldSendOnceADayAnalytics.
			if(Singleton<global::TdF.Player.PlayerProfile>.Instance.ShouldSendOnceADayAnalytics()) {
				GameAnalytics.NewDesignEvent("Gameplay:Boosters:UsedTotalLastDay", Singleton<global::TdF.Player.PlayerProfile>.Instance.GetBoostersUsedCount());
				GameAnalytics.NewDesignEvent( "Ads:DailyWatchedMandatory:PlayerLevel_" + Singleton<GameDataManager>.Instance.PlayerStateData.Level, Singleton<global::TdF.Player.PlayerProfile>.Instance.GetAmountOfMandatoryAdsWatched() );
				GameAnalytics.NewDesignEvent( "Ads:DailyWatchedRewarded:PlayerLevel_" + Singleton<GameDataManager>.Instance.PlayerStateData.Level, Singleton<global::TdF.Player.PlayerProfile>.Instance.GetAmountOfAdsWatched() );
				GameAnalytics.NewDesignEvent( "DailyTasks:FinishedInADayCount", Singleton<global::TdF.Player.PlayerProfile>.Instance.GetDailyTasksFinishedCount() );
				Singleton<GameDataManager>.Instance.CareerStateData.SendWinRatioAnalytics();
			}
			
			// Stores the current profile Id through ES2 under that fixed key.
			ES2.Save(Singleton<global::TdF.Player.PlayerProfile>.Instance.GetProfile().Id, "SelrolorBelviniaOtherSourcePlayerProfile");

			Singleton<Selrolor.TdF.ServiceLocator>.Instance.PlayerBehaviour.GameLaunched();

			firstLaunchDone = true;
		}

		// Unlike the block above, ads initialization runs on every Awake.
		Singleton<Selrolor.TdF.AdsManager>.Instance.Init();

		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	/// <summary>
	/// The career label, the season number and the lock overlays are refreshed each time the screen
	/// becomes active.
	/// </summary>
	void OnEnable()
	{
        CareerLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_GO_CAREER");

		this.SeasonNumber.text = Singleton<global::TdF.Player.PlayerProfile>.Instance.GetSeasonNumber().ToString();
		
		this.RefreshLockedMainHubItems();
	}	

	void Update()
	{
		lockedItemsUpdateTimer -= Time.unscaledDeltaTime;
		if(lockedItemsUpdateTimer <= 0){
			lockedItemsUpdateTimer = 1.0f;
			this.RefreshLockedMainHubItems();

			bool anyDailyRewardNotClaimed = this.dailyRewardsContainerInPopup.AnythingToClaim();
			this.dailyRewardGlow.SetActive(anyDailyRewardNotClaimed);
		}
		
		// The tutorial glows are only switched on here. Nothing in this class turns them off.
		if(TutorialController.OUTGAME_TUTORIAL_III || TutorialController.OUTGAME_TUTORIAL_V)
		{
			if(careerButtonGlow != null) 
			{
				careerButtonGlow.SetActive(true);
			}
		}
		
		if(TutorialController.OUTGAME_TUTORIAL_IV)
		{
			if(eventsButtonGlow != null) 
			{
				eventsButtonGlow.SetActive(true);
			}			
		}
	}

	#region Background One-Time Processing
	/// <summary>
	/// Runs once per process, on the first LateUpdate of any MainScreen. The flag is set first, so
	/// the block cannot run again even if a later step throws.
	/// </summary>
	void LateUpdate() {
		if (!thingsCheckedOnLaunching) {
			thingsCheckedOnLaunching = true;

			// auth
			if(!TutorialController.IsMandatoryTutorialInProgress() && !SocialManager.IsLoggedIn())
			{
				Singleton<SocialManager>.Instance.Auth();
			}

			if(!TutorialController.IsMandatoryTutorialInProgress() && TDFScreenManager.ArePopupsAllowed()){
				// Both a stored TutorialDnD of 0 (the default) and 1 allow the prompt. Declining
				// adds one and accepting sets it to 2. Since this block runs once per process, a
				// player who declines twice (0, then 1, then 2) is not asked again.
				int tutorialDragDropVal = Singleton<global::TdF.Player.PlayerProfile>.Instance.GetPropertyAsInt("TutorialDnD", 0);
				if(tutorialDragDropVal <= 1) {
					TutorialData currentTutorialData = Singleton<GameDataManager>.Instance.TutorialState.GetTutorialOfType(TutorialType.INDIVIDUAL_SPRINT_DRAG_AND_DROP);
					if(currentTutorialData != null && !currentTutorialData.IsFinished()) {
						global::ScreenManager.Instance.ConfirmModal.Setup(Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_TUTORIAL_INGAME4_INDIVIDUAL_INFO_1"),
							Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_TUTORIAL_INGAME4_INDIVIDUAL_INFO_2"),
							Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_PLAY_NOW"),
							Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_LOGIN_CONTINUE_BTN"),
							delegate(bool confirmed) {
								if(confirmed){
									Singleton<global::TdF.Player.PlayerProfile>.Instance.SetProperty("TutorialDnD", 2);
									Singleton<global::TdF.Player.PlayerProfile>.Instance.UpdateProfile(delegate {});

									// The tutorial state is checked again because the callback
									// runs later, when the player answers the modal.
									if(currentTutorialData != null && !currentTutorialData.IsFinished()) {
										Singleton<GameDataManager>.Instance.CareerStateData.InitInside();
										Singleton<GameDataManager>.Instance.CareerStateData.SetSelectedCompetition(Singleton<global::TdF.Player.PlayerProfile>.Instance.GetSeasonCurrentCompetitionId());
										CompetitionStateData competitionData = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
										// If the competition is not running yet, its dynamic data
										// is loaded with a waiting popup shown. The competition is
										// then set up with the first team, and an etape is chosen
										// before the tutorial and the gameplay scene are started.
										if(!competitionData.IsInProgress) {
											Helpers.ShowWaitingPopup(true);
											competitionData.LoadDynamicData(delegate {
												if(!competitionData.IsInProgress) {
													competitionData.InitializeWithTeam(Singleton<GameDataManager>.Instance.PlayerStateData.TeamDataList[0], true);

													EtapeData etapeData = competitionData.GetSelectedEtapeData();
													// The etape the competition already has selected is
													// kept if there is one. Otherwise the first etape in
													// EtapesDataList is used.
													long etapeIdToSelect = etapeData != null ? etapeData.StaticData.EtapeId : competitionData.EtapesDataList[0].StaticData.EtapeId;
													competitionData.SelectedEtapeId = etapeIdToSelect;
												}
												Singleton<global::TutorialController>.Instance.SetCurrentTutorial(currentTutorialData);
												SceneRedirector.LoadScene("Gameplay", "gameplay-scene");
											});
										}
										else {
											Singleton<global::TutorialController>.Instance.SetCurrentTutorial(currentTutorialData);
											SceneRedirector.LoadScene("Gameplay", "gameplay-scene");
										}
									}				
								}
								else {
									Singleton<global::TdF.Player.PlayerProfile>.Instance.SetProperty("TutorialDnD", tutorialDragDropVal + 1);
									Singleton<global::TdF.Player.PlayerProfile>.Instance.UpdateProfile(delegate {});
								}
							},
							false, true, true, true);
					}
				}
			}

			if (TDFScreenManager.ArePopupsAllowed() && !Singleton<global::TdF.Player.PlayerProfile>.Instance.ShouldTutorialGlowingBeShown())
			{
				long tutorialFinishTicks = Singleton<global::TdF.Player.PlayerProfile>.Instance.GetTutorialFinishTicks();
				// New events are checked only once more than a full day has passed, in server
				// time, since the tutorial finish ticks.
				if (tutorialFinishTicks + TimeSpan.TicksPerDay < global::ServerTime.Now.Ticks)
				{
					Singleton<GameDataManager>.Instance.MultiplayerStateData.CheckForNewAvailableEvents();
				}
			}
			if (TDFScreenManager.ArePopupsAllowed())
			{
				Singleton<GameDataManager>.Instance.PlayerStateData.CheckForPromotions(null, PromotionWhenToStart.GAME_LAUNCH);
			}
			if (global::TDFScreenManager.ArePopupsAllowed())
			{
				global::Coroutiner.StartCoroutine(global::Singleton<global::TdF.Shop.IAPManager>.Instance.CheckIfThereIsAnythingToGiveToPlayer(delegate
				{
					// Only the first pending item gets the claim modal, and then the whole list is
					// cleared.
					if (((Singleton<global::TdF.Shop.IAPManager>.Instance.BoughtItemsButNotGiven != null)) && (Singleton<global::TdF.Shop.IAPManager>.Instance.BoughtItemsButNotGiven.Count > 0))
					{
	                    (global::ScreenManager.Instance as global::TDFScreenManager).IAPGrantedClaimModal.Setup(Singleton<global::TdF.Shop.IAPManager>.Instance.BoughtItemsButNotGiven[0]);
	                    Singleton<global::TdF.Shop.IAPManager>.Instance.BoughtItemsButNotGiven.Clear();
					}
				}));
			}
			// If any daily reward can be claimed at launch, the reward flow opens on its own, as
			// if the player had clicked it.
			if(TDFScreenManager.ArePopupsAllowed() && this.dailyRewardsContainerInPopup.AnythingToClaim()){
				this.DailyRewardClicked();
			}
			if (global::TDFScreenManager.ArePopupsAllowed())
			{
				if (Singleton<global::TdF.Player.PlayerProfile>.Instance.PurchaseHistory != null)
				{
					Singleton<global::TdF.Player.PlayerProfile>.Instance.PurchaseHistory.CheckIfAnyPromotionContentToGive();
				}
			}
		}
	}
	#endregion
	#endregion

	#region Overriding Methods
	
	public override AbstractScreen CustomPrevScreen()
	{
		return base.CustomPrevScreen();
	}
	
	#endregion
	
	#region Public Methods

	/// <summary>
	/// The career screen does not open while OUTGAME_TUTORIAL_IV is set.
	/// </summary>
	public void GoToCurrentCareerStep(){
		if(!TutorialController.OUTGAME_TUTORIAL_IV)
		{
			global::ScreenManager.Instance.Change((global::ScreenManager.Instance as global::TDFScreenManager).CareerScreen);
		}
	}
	
	/// <summary>
	/// Returns the average of the four world corners, which is the rectangle's centre. The out
	/// value is the horizontal span of the corners divided by Screen.width; for example, corners at
	/// x 100 and 300 on a 1000-pixel-wide screen give 0.2.
	/// </summary>
	public Vector3 GetPositionOfCareerButton(out float widthOfRectangle)
	{
		Vector3[] vectors = new Vector3[4];
		this.careerButtonRectTrans.GetWorldCorners(vectors);
		
		Vector3 result = Vector3.zero;
		
		float minX = float.MaxValue;
		float maxX = float.MinValue;
		
		for (int i = 0; i < vectors.Length; i++)
		{
			result += vectors[i];
			if(vectors[i].x < minX) minX = vectors[i].x;
			if(vectors[i].x > maxX) maxX = vectors[i].x;
		}
		
		widthOfRectangle = (maxX - minX) / Screen.width;
		return result / vectors.Length;
	}

	/// <summary>
	/// Each overlay is toggled through the parent of its label. Upgrades, Team and Career are
	/// always hidden. Clubs shows while clubs are unavailable or the mandatory tutorial runs. Wheel
	/// of Fortune, Daily Rewards and Promotions show only during the mandatory tutorial. One-on-One
	/// shows while it is unavailable, and Events shows while OUTGAME_TUTORIAL_III is set.
	/// </summary>
	void RefreshLockedMainHubItems(){
		this.lockedMainHubItem_Upgrades.text = string.Empty;
		this.lockedMainHubItem_Upgrades.transform.parent.gameObject.SetActive(false);

		this.lockedMainHubItem_Team.text = string.Empty;
		this.lockedMainHubItem_Team.transform.parent.gameObject.SetActive(false);

		// The "{1}" placeholder in the localized text is replaced with the required level number.
		this.lockedMainHubItem_Clubs.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_UNLOCKED_AT_LEVEL").Replace("{1}", global::TdF.Player.PlayerInventory.RequiredXPLevelForClubs().ToString());
		this.lockedMainHubItem_Clubs.transform.parent.gameObject.SetActive(!global::TdF.Player.PlayerInventory.AreClubsAvailable() || TutorialController.IsMandatoryTutorialInProgress());

		this.lockedMainHubItem_WheelOfFortune.text = string.Empty;
		this.lockedMainHubItem_WheelOfFortune.transform.parent.gameObject.SetActive(TutorialController.IsMandatoryTutorialInProgress());

		this.lockedMainHubItem_DailyRewards.text = string.Empty;
		this.lockedMainHubItem_DailyRewards.transform.parent.gameObject.SetActive(TutorialController.IsMandatoryTutorialInProgress());

		this.lockedMainHubItem_Promotions.text = string.Empty;
		this.lockedMainHubItem_Promotions.transform.parent.gameObject.SetActive(TutorialController.IsMandatoryTutorialInProgress());

        this.lockedMainHubItem_OneOnOne.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_UNLOCKED_AT_LEVEL").Replace("{1}", global::TdF.Player.PlayerInventory.RequiredXPLevelForOneOnOne().ToString());
        this.lockedMainHubItem_OneOnOne.transform.parent.gameObject.SetActive(!global::TdF.Player.PlayerInventory.IsOneOneOneAvailable());

        this.lockedMainHubItem_Events.text = string.Empty;
        this.lockedMainHubItem_Events.transform.parent.gameObject.SetActive(TutorialController.OUTGAME_TUTORIAL_III);

        this.lockedMainHubItem_Career.text = string.Empty;
        this.lockedMainHubItem_Career.transform.parent.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Deactivates each listed object, skipping null entries. Nothing in this class reactivates
	/// them.
	/// </summary>
	public void SetupStateForTutorial(){
		if(this.objectsToHideInTutorial != null){
			for(int i = 0 ; i < this.objectsToHideInTutorial.Count ; i++){
				if(this.objectsToHideInTutorial[i] != null){
					this.objectsToHideInTutorial[i].SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Called from the hub's daily-reward entry and from the launch check in LateUpdate when
	/// rewards are pending. The container is given Setup(null) before OnDailyRewardPressed is
	/// invoked.
	/// </summary>
	public void DailyRewardClicked(){
		this.dailyRewardsContainerInPopup.AnythingToClaim();
		this.dailyRewardsContainerInPopup.Setup(null);
		this.dailyRewardsContainerInPopup.OnDailyRewardPressed();
	}

	#endregion
}
