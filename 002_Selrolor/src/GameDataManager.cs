/*
 * Loads the game's static configuration tables and the session-wide state built from them, and
 * keeps both on one singleton component. Load fills every static table once, and only after the
 * downloaded spreadsheets report that they are loaded. LoadDynamicData then builds the career
 * state from the career static data and has the player profile and several managers load saved
 * state, so it depends on Load having run first. Tuning values are read by index from
 * GameConfigParams, each with a hard-coded default. Update adds up an unscaled launch timer and
 * refreshes server time, and OnApplicationPause makes the next frame skip part of that work.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Selrolor;
using Selrolor.TdF;
using Selrolor.WheelOfFortune;
using Selrolor.Belvinia.Entities;
using TdF;
using TdF.Player;
using TdF.UI;
using FenvaLin.ResourcesManagement;
using TdF.Localization;

public class GameDataManager : Singleton<GameDataManager> 
{
	public List<string> AvailableEnvironments;
	
	public List<JerseyStaticData> JerseysStaticDataList;
	public List<TeamStaticData> TeamsStaticDataList;
	public List<CyclistStaticData> CyclistsStaticDataList;
	public BikeStaticData BikeStaticData;
	/// <summary>
	/// Keyed by the int id the loader assigns; lookups by a missing key throw, so use TryGetValue
	/// where absence is possible.
	/// </summary>
	public Dictionary<int, EtapeGateTypeStaticData> EtapeGateTypeStaticDataDictionary;
	public List<CyclistAIObjectiveStaticData> AIObjectiveStaticDataList;

	public CareerStaticData CareerStaticData;
    public List<float> CareerSeasonsDifficultiesList;

    public LevelStaticData LevelStaticData;
	public List<MultiEventStaticData> WeeklyEventStaticDataList;
	public List<CompetitionEventStaticData> CompetitionEventStaticDataList;
	public List<MultiEventStaticData> OneDayEventsStaticDataList;
	public List<MultiplayerPlayerStaticData> TournamentsFakePlayerList;
	public List<PackEventStaticData> PackEventsStaticDataList;
	public List<BikePartsEventStaticData> BikePartsEventsStaticDataList;
	public List<DailyChallengeStaticData> DailyChallengesStaticDataList;
	public List<MultiRewardsConfig> MultiRewardsConfigDataList;

    public HeadToHeadStaticData HeadToHeadStaticData;

	public List<float> ActionGearscores;
	public List<MatchmakingSystemStaticData> MatchmakingSystemDataList;
	public List<StaffLevelingStaticData> StaffLevelingDataList;
	public List<ActionLevelingStaticData> ActionsLevelingDataList;
	public List<BoosterStaticData> BoostersDataList;
	/// <summary>
	/// Filled together with BikeUpgradeRequirementsList by a single loader call in LoadStaticData,
	/// which receives both empty lists and populates them.
	/// </summary>
	public List<UpgradeRequirementsListData> RiderUpgradeRequirementsList;
	public List<UpgradeRequirementsListData> BikeUpgradeRequirementsList;
	public List<UpgradeSlotRequirementsStaticData> UpgradeSlotsRequirements;

	public TicketsStaticData TourTicketStaticData;
    public List<League> LeagueInfoList;
    public List<BelviniaLeagueStaticData> LeagueStaticDataList;
	public List<RateAppConditionStaticData> RateAppConditions;
	public List<string> FlagsStaticDataList;
	public List<TutorialStaticData> TutorialsStaticDataList;
	public TutorialAdvicesData TutorialAdvicesData;
    public List<CareerTweetData> TweetsStaticDataList;
    public List<ClanRewardStaticData> ClanRewardStaticDataList;
    public List<BikePartMarketData> BikePartsMarketDataList;
    public MarketTimeLimitations ClanMarketTimeLimitations;
    public List<CustomMessageData> CustomMessagesData;
    public List<DailyRewardData> DailyRewardsList;
	public List<WoFConfiguration> WheelOfFortuneConfigs;
	/// <summary>
	/// Not assigned by any loader here, so the value comes from this initializer or from whatever
	/// Unity serializes for the component; the same holds for WoFRedSpinsGivenForAd.
	/// </summary>
	public int WoFBlueSpinsGivenForAd = 2;
	public int WoFRedSpinsGivenForAd;


    /// <summary>
    /// Starts true and is reassigned by the club-settings callbacks in LoadDynamicData; an error
    /// callback also leaves it true, so clubs are disabled only by an explicit setting.
    /// </summary>
    public bool ClubsEnabled = true;

	public List<RewardsConfigStaticData> RewardConfigStaticDataList;
	public List<DailyTasksStaticData> DailyTasksStaticDataList;
	public List<PromotionTriggerStaticData> PromotionsTriggersStaticDataList;
	public List<PromotionStaticData> PromotionsStaticDataList;
    public List<string> LoadingHintsList;
	public List<SimpleDataStaticData> SimpleDataList;
	/// <summary>
	/// Positional tuning table: indices 0, 1 and 3 to 19 back the properties below, and index 2
	/// sets Globals.MAX_CYCLIST_SKILL_RATING in LoadStaticData. Reordering rows changes which value
	/// each property reads.
	/// </summary>
	public List<float> GameConfigParams;

	/// <summary>
	/// Created in LoadDynamicData from CareerStaticData; null until then.
	/// </summary>
	public CareerStateData CareerStateData;

    /// <summary>
    /// Each property reads its index only if the list is long enough, otherwise returns its
    /// default. With 4 entries, index 3 is read but every property from index 4 up returns its
    /// default.
    /// </summary>
    public float MoreDifficultTimeRiding
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 0 ? GameConfigParams[0] : 5f; }
    }
    public int HarderToRideInHowSmallGroups
    {
        // The float is cast to int, which truncates toward zero, so a configured 4.9 yields 4.
        get { return GameConfigParams != null && GameConfigParams.Count > 1 ? (int)GameConfigParams[1] : 5; }
    }
    public float IngameClimbersGravityImpact
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 3 ? GameConfigParams[3] : 0.2f; }
    }
    public float IngameClimbersEnergyImpactOnFlat
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 4 ? GameConfigParams[4] : 1f; }
    }
    public float SlowDownWhenPerformingSlowDownAction
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 5 ? GameConfigParams[5] : 1f; }
    }
    public float GameplaySpeedUpAfterALotCyclistsFinished
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 6 ? GameConfigParams[6] : 0.4f; }
    }
    public float EnergyRefillWhenUsingMorale
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 7 ? GameConfigParams[7] : 0.05f; }
    }
    public float EnergyConsumationModifier
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 8 ? GameConfigParams[8] : 1f; }
    }
    public float EnergyRegenerationModifierFlat
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 9 ? GameConfigParams[9] : 100f; }
    }
    public float EnergyRegenerationModifierLightAsc
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 10 ? GameConfigParams[10] : 50f; }
    }
    public float EnergyRegenerationModifierHardAsc
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 11 ? GameConfigParams[11] : 0f; }
    }
    public float EnergyRegenerationModifierLightDesc
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 12 ? GameConfigParams[12] : 110f; }
    }
    public float EnergyRegenerationModifierHardDesc
    {
        get { return GameConfigParams != null && GameConfigParams.Count > 13 ? GameConfigParams[13] : 125f; }
    }
    public int HowManyTilesBeforeGateOpponentsCantCollaborate
    {
        // Truncated like the other int properties: 30.7 in the table gives 30 tiles.
        get { return GameConfigParams != null && GameConfigParams.Count > 14 ? (int)GameConfigParams[14] : 30; }
    }
	public float LeaderCantBeStrongerThanTeammatesMoreThan
	{
		get { return GameConfigParams != null && GameConfigParams.Count > 15 ? GameConfigParams[15] : 1.3f; }
	}

	/// <summary>
	/// Override for CameraZoomPercent; any negative value means no override. Setting 0.8 makes the
	/// getter return 0.8, and setting -1 restores index 16 of GameConfigParams or 0.6. Zero counts
	/// as a real override.
	/// </summary>
	public float _CameraZoomPercent = -1;
	private float _CameraZoomPercentOriginal
	{
		get { return GameConfigParams != null && GameConfigParams.Count > 16 ? GameConfigParams[16] : 0.6f; }
    }
    public float CameraZoomPercent
	{
		get { return _CameraZoomPercent >= 0 ? _CameraZoomPercent : _CameraZoomPercentOriginal; }
		set { _CameraZoomPercent = value; }
	}

	/// <summary>
	/// Same negative-means-unset override scheme as _CameraZoomPercent, falling back to index 17 or
	/// 0.9.
	/// </summary>
	public float _CameraZoomInTime = -1;
	public float _CameraZoomInTimeOriginal
	{
		get { return GameConfigParams != null && GameConfigParams.Count > 17 ? GameConfigParams[17] : 0.9f; }
    }
    public float CameraZoomInTime
	{
		get { return _CameraZoomInTime >= 0 ? _CameraZoomInTime : _CameraZoomInTimeOriginal; }
		set { _CameraZoomInTime = value; }
	}

	/// <summary>
	/// Same override scheme, falling back to index 18 or 0.9.
	/// </summary>
	public float _CameraZoomOutTime = -1;
	public float _CameraZoomOutTimeOriginal
	{
		get { return GameConfigParams != null && GameConfigParams.Count > 18 ? GameConfigParams[18] : 0.9f; }
    }
    public float CameraZoomOutTime
	{
		get { return _CameraZoomOutTime >= 0 ? _CameraZoomOutTime : _CameraZoomOutTimeOriginal; }
		set { _CameraZoomOutTime = value; }
	}

	/// <summary>
	/// Same override scheme, falling back to index 19 or 1.
	/// </summary>
	public float _CameraZoomDelay = -1;
	public float _CameraZoomDelayOriginal
	{
		get { return GameConfigParams != null && GameConfigParams.Count > 19 ? GameConfigParams[19] : 1f; }
    }
    public float CameraZoomDelay
	{
		get { return _CameraZoomDelay >= 0 ? _CameraZoomDelay : _CameraZoomDelayOriginal; }
		set { _CameraZoomDelay = value; }
	}

    /// <summary>
    /// Set false when LoadStaticData starts and true only when it ends, so if a loader throws it
    /// stays false. DynamicDataLoadedCorrectly works the same way for LoadDynamicData.
    /// </summary>
    public bool StaticDataLoadedCorrectly = true;
	public bool DynamicDataLoadedCorrectly = true;
	/// <summary>
	/// These accessors read through the PlayerProfile singleton on every call, so they always
	/// reflect the profile's current objects rather than a stored copy.
	/// </summary>
	public TdF.Player.PlayerStateData PlayerStateData{ get{ return Singleton<PlayerProfile>.Instance.PlayerStateData; } }
    public Selrolor.TdF.PlayerDailyTasks DailyTasksOfPlayer{ get{ return Singleton<PlayerProfile>.Instance.PlayerDailyTasks; } }
	public MultiplayerStateData MultiplayerStateData{ get{ return Singleton<PlayerProfile>.Instance.MultiplayerStateData; } }
	public TdF.Tutorial.TutorialStateData TutorialState{ get{ return Singleton<PlayerProfile>.Instance.TutorialState; } }
	public PromotionHistory PromotionHistory{ get{ return Singleton<PlayerProfile>.Instance.PromotionHistory; } }

	/// <summary>
	/// Guards Load and LoadDynamicData against running twice.
	/// </summary>
	public bool isStaticDataLoaded;
	public bool isDynamicDataLoaded;


	void Start(){

	}

    /// <summary>
    /// Safe to call repeatedly: it does nothing until the spreadsheets are loaded. The flag is set
    /// after LoadStaticData returns, so an exception there leaves the flag false and a later call
    /// tries again.
    /// </summary>
    public void Load()
	{
		if(!isStaticDataLoaded && DownloadedSpreadsheetData.SpreadsheetsLoaded)
		{
            ServerTime.Update();

            LocalizationManager.Instance.LoadLanguages();
			LoadStaticData();
			isStaticDataLoaded = true;
		}
	}

	/// <summary>
	/// Loader order matters where results are passed on: cyclists and jerseys must exist before
	/// teams are built from them.
	/// </summary>
	void LoadStaticData()
	{
		StaticDataLoadedCorrectly = false;

		AvailableEnvironments = SaveHelper.LoadStaticAvailableEnvironmentsNames();
        JerseysStaticDataList = SaveHelper.LoadStaticJerseysData();
		CyclistsStaticDataList = SaveHelper.LoadStaticCyclistsData();
        TeamsStaticDataList = SaveHelper.LoadStaticTeamsData(CyclistsStaticDataList, JerseysStaticDataList);
		BikeStaticData = new BikeStaticData();
		EtapeGateTypeStaticDataDictionary = SaveHelper.LoadStaticEtapeGateTypesData();
		AIObjectiveStaticDataList = SaveHelper.LoadCyclistAIObjectiveStaticDataList();
        CareerStaticData = SaveHelper.LoadStaticCareerData();
        CareerSeasonsDifficultiesList = SaveHelper.LoadCareerSeasonsDifficulties();
        TournamentsFakePlayerList = SaveHelper.LoadStaticTournamentsFakePlayersData();
        LevelStaticData = SaveHelper.LoadLevelStaticData();
        TourTicketStaticData = SaveHelper.LoadTicketsStaticData();
		MultiRewardsConfigDataList = SaveHelper.LoadMultiRewardsConfig();

		WeeklyEventStaticDataList = SaveHelper.LoadEventsStaticData("tdf2016_static_weekly_events");
		CompetitionEventStaticDataList = SaveHelper.LoadCompetitionEventsStaticData();
		OneDayEventsStaticDataList = SaveHelper.LoadEventsStaticData("tdf2017_static_one_day_events");
		PackEventsStaticDataList = SaveHelper.LoadPackEventsStaticData();

		// Stages and packs are loaded first because the bike-parts events loader takes both as
		// inputs.
		Dictionary<string, List<long>> eventsStages = SaveHelper.LoadBikePartsEventsStagesData();
		List<BikePartsEventPackStaticData> eventsPacks = SaveHelper.LoadBikePartsEventsPacksStaticData();
		BikePartsEventsStaticDataList = SaveHelper.LoadBikePartsEventsStaticData(eventsPacks, eventsStages);
		DailyChallengesStaticDataList = SaveHelper.LoadDailyChallengesStaticData();

        HeadToHeadStaticData = SaveHelper.LoadHeadToHeadStaticData();

        LeagueStaticDataList = SaveHelper.LoadLeagueStaticDataList();
		FlagsStaticDataList = SaveHelper.LoadFlagsStaticDataList();
		TutorialsStaticDataList = SaveHelper.LoadTutorialsStaticDataList();
        TutorialAdvicesData = SaveHelper.LoadTutorialAdvicesData();
        TweetsStaticDataList = SaveHelper.LoadTweetsStaticData();
        ClanRewardStaticDataList = SaveHelper.LoadClanRewardData();
        BikePartsMarketDataList = SaveHelper.LoadAmountOfMarketBikepartsPerRequest();
        ClanMarketTimeLimitations = SaveHelper.LoadMarketTimeLimitations();
        CustomMessagesData = SaveHelper.LoadCustomMessages();
        DailyRewardsList = SaveHelper.LoadDailyRewardList();
        WheelOfFortuneConfigs = SaveHelper.LoadWheelOfFortuneConfigs();
        PromotionsTriggersStaticDataList = SaveHelper.LoadPromotionsTriggersData();
        PromotionsStaticDataList = SaveHelper.LoadPromotionsData();
        StaffLevelingDataList = SaveHelper.LoadStaffLevelingStaticData();
        ActionsLevelingDataList = SaveHelper.LoadActionLevelingStaticData();
        BoostersDataList = SaveHelper.LoadBoostersStaticData();
        UpgradeSlotsRequirements = SaveHelper.LoadUpgradeSlotsRequirementsStaticData();

		// These lists are created here empty and filled in place by LoadUpgradeRequirements, so
		// earlier contents are always discarded.
		RiderUpgradeRequirementsList = new List<UpgradeRequirementsListData>();
		BikeUpgradeRequirementsList = new List<UpgradeRequirementsListData>();
		SaveHelper.LoadUpgradeRequirements(RiderUpgradeRequirementsList, BikeUpgradeRequirementsList);

        LoadingHintsList = SaveHelper.LoadLoadingHints();

        ActionGearscores = SaveHelper.LoadCyclistActionGearscore();
        MatchmakingSystemDataList = SaveHelper.LoadMatchmakingSystemsDataList();
        RewardConfigStaticDataList = SaveHelper.LoadRewardsConfigDataList();
        DailyTasksStaticDataList = SaveHelper.LoadDailyTasksDataList();
		RateAppConditions = SaveHelper.LoadRateAppConditions();
		SimpleDataList = SaveHelper.LoadSimpleDataList();
		GameConfigParams = SaveHelper.LoadGameConfigParams();
        // The cap falls back to 300 when the table has fewer than 3 entries.
        Globals.MAX_CYCLIST_SKILL_RATING = GameConfigParams != null && GameConfigParams.Count > 2 ? GameConfigParams[2] : 300f;

		//Do tego momentu statyki juz nie mozemy zmienic na dynamiki, wiec mozna zainicjalizowac przechowywane tam tylko-do-odczytu listy
		for(int i = 0; i < CareerStaticData.Competitions.Count; ++i)
			CareerStaticData.Competitions[i].InitializeDependencies();

		// Reached only if every loader above and the competition initialisation completed without
		// throwing.
		StaticDataLoadedCorrectly = true;
	}

	/// <summary>
	/// Requires LoadStaticData to have run, since it dereferences CareerStaticData and
	/// JerseysStaticDataList. isDynamicDataLoaded is set before any work, so a failure partway is
	/// not retried; DynamicDataLoadedCorrectly then stays false.
	/// </summary>
	public void LoadDynamicData()
	{
		if(!isDynamicDataLoaded)
		{
			DynamicDataLoadedCorrectly = false;
			isDynamicDataLoaded = true;

			// The career state is built here but Init and SetAsSaved run only after the profile
			// and manager loads below, so Init sees the loaded player state.
			CareerStateData = new CareerStateData(CareerStaticData);

			Singleton<PlayerProfile>.Instance.LoadPlayerStateData(false);
			Singleton<BelviniaManager>.Instance.LoadCyclistStatisticsData();
			Singleton<BikeManager>.Instance.LoadData();
			Singleton<TrainingManager>.Instance.LoadData();
			Singleton<Selrolor.TdF.ServiceLocator>.Instance.Staff.Init(null);
			Singleton<Selrolor.TdF.ActionsLevelingManager>.Instance.LoadData();
			Singleton<Selrolor.TdF.GenericUpgradeManager>.Instance.LoadData();
			Singleton<PlayerProfile>.Instance.LoadMultiplayerStateData(false);
			Singleton<PlayerProfile>.Instance.LoadTutorialStateData(false);
			Singleton<PlayerProfile>.Instance.LoadClanGoalHistory(false, null);

			CareerStateData.Init();
			CareerStateData.SetAsSaved();

			Singleton<PlayerProfile>.Instance.LoadPlayerDailyTasksStateData(false);
            Singleton<PlayerProfile>.Instance.LoadRateAppData();
            Singleton<PlayerProfile>.Instance.LoadDailyRewardData();
            Singleton<PlayerProfile>.Instance.LoadPlayerBehaviourData();
			Singleton<PlayerProfile>.Instance.LoadPromotionHistoryData();
			Singleton<PlayerProfile>.Instance.LoadPurchaseHistoryData();

			//find jerseys with no cost and add them to bought jerseys in case of fresh game install	
			bool jerseysUpdated = false;
			// Jerseys with Cost of zero or less count as free. Example: jerseys 1 and 2 free, 3
			// costing 50, bought list [1]: id 2 is added and the list [1, 2] is saved; if nothing
			// was added, no save happens.
			List<int> boughtJerseys = Singleton<PlayerProfile>.Instance.GetBoughtJerseysIds();
			List<JerseyStaticData> freeJerseys = JerseysStaticDataList.FindAll(j => j.Cost <= 0).ToList<JerseyStaticData>();
			for (int i = 0; i < freeJerseys.Count; i++)
			{
				if (!boughtJerseys.Contains(freeJerseys[i].JerseyDataId))
				{
					boughtJerseys.Add(freeJerseys[i].JerseyDataId);
					jerseysUpdated = true;
				}
			}
			if (jerseysUpdated)
				Singleton<PlayerProfile>.Instance.SetBoughtJerseysIds(boughtJerseys, false);
		

			// Set before the club-settings request is answered, so it does not reflect
			// ClubsEnabled.
			DynamicDataLoadedCorrectly = true;

            // On success, clubs are re-enabled and then disabled only if a setting with this label
            // has non-null content data that converts to 0; the first such match ends the scan.
            BelviniaManager.Instance.GetClubSettings((settings) =>
            {
                ClubsEnabled = true;
                if (settings != null)
                {
                    foreach (Selrolor.Belvinia.Entities.Setting setting in settings)
                        if (setting.Label.Equals("CLUB_SETTING_TDF_CLUBS_ENABLED") && setting.Content != null && setting.Content.Data != null && Convert.ToInt32(setting.Content.Data) == 0)
                        {
                            Debug.LogWarning("Clubs disabled!");
                            ClubsEnabled = false;
                            break;
                        }
                }
            }, (ex) =>
            {
                ClubsEnabled = true;
            });

				// Issued right after the club-settings request is made and does not use its
				// result.
				Singleton<PlayerProfile>.Instance.UpdateProfile(null, null);
		}
	}

	/// <summary>
	/// Linear search returning the first entry whose Key equals the given key; null when the list
	/// is not loaded or the key is absent.
	/// </summary>
	public SimpleDataStaticData GetSimpleData(string key)
	{
		return SimpleDataList != null ? SimpleDataList.Find(d => d.Key.Equals(key)) : null;
	}

	/// <summary>
	/// Returns null and logs a warning when the key is missing.
	/// </summary>
	public string GetSimpleDataString(string key)
	{
		SimpleDataStaticData data = GetSimpleData(key);
		if(data != null)
			return data.ValueString;
		else
		{
			Debug.LogWarning("GameDataManager::GetSimpleDataString - not found data for key: " + key);
			return null;
		}
	}

	/// <summary>
	/// Returns 0 and logs a warning when the key is missing, so a stored 0 and a missing key give
	/// the same value.
	/// </summary>
	public float GetSimpleDataFloat(string key)
	{
		SimpleDataStaticData data = GetSimpleData(key);
		if(data != null)
			return data.ValueFloat;
		else
		{
			Debug.LogWarning("GameDataManager::GetSimpleDataFloat - not found data for key: " + key);
			return 0;
		}
	}

	/// <summary>
	/// Same fallback as GetSimpleDataFloat: 0 plus a warning when the key is missing.
	/// </summary>
	public int GetSimpleDataInt(string key)
	{
		SimpleDataStaticData data = GetSimpleData(key);
		if(data != null)
			return data.ValueInt;
		else
		{
			Debug.LogWarning("GameDataManager::GetSimpleDataInt - not found data for key: " + key);
			return 0;
		}
	}

    /// <summary>
    /// Set by OnApplicationPause so the next Update does not add its frame delta to the launch
    /// timer.
    /// </summary>
    bool toIgnoreNextDeltaTime = false;
	/// <summary>
	/// Unscaled seconds summed frame by frame. The frame after each pause or resume is skipped, so
	/// a delta that spans a suspension is not counted.
	/// </summary>
	float gameLaunchedTime = 0;
	void Update()
    {
		if (toIgnoreNextDeltaTime)
			toIgnoreNextDeltaTime = false;
		else
			gameLaunchedTime += Time.unscaledDeltaTime;

		// After a pause event the next frame skips one server-time refresh and clears the flag.
		// After a resume the flag is already false, so the refresh runs.
		if (!gameBackgrounded)
		{
			ServerTime.Update();
		}
		else
		{
			gameBackgrounded = false;
		}
	}

	bool gameBackgrounded = false;
	/// <summary>
	/// Runs on both pause and resume. Each call invalidates server time and marks the next delta to
	/// be ignored. Only on resume, with a screen manager present and no gameplay controller, the
	/// maintenance check runs.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		gameBackgrounded = pauseStatus;
		toIgnoreNextDeltaTime = true;
		ServerTime.InvalidateServerTime();
		FacebookManager.Instance.OnApplicationPause(pauseStatus);
		if(!pauseStatus && ScreenManager.Instance != null && GameplayController.Instance == null)
			(ScreenManager.Instance as TDFScreenManager).CheckBelviniaMaintenance();
	}

	/// <summary>
	/// Seconds accumulated by Update, excluding the skipped frames around pause changes.
	/// </summary>
	public float GetGameLaunchTime()
	{
		return gameLaunchedTime;
	}
}
