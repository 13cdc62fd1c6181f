/*
 * Holds the runtime state of one career competition: its stages, the participating teams, the
 * player's team and a progress record (current stage, rest-day flag, energy points, replacements,
 * objectives and serialized teams) that is what gets saved and loaded. The constructor makes empty
 * containers; Init then builds stages, stage objectives and AI teams from static data and resets
 * progress, while LoadDynamicData swaps in a stored progress record and rebuilds the teams from
 * its JSON. During play, UnlockNextEtapeIfNeeded advances the current stage, turns on the rest day
 * where one is configured and calls Finish after the last stage, which moves the season on to the
 * next competition. ReplaceCyclist acts only while the rest-day flag is on. A small companion
 * class maps an objective's type to an image name and a jersey.
 */
using System;
using System.Collections.Generic;
using TdF.Events;
using TdF.DataManagement;
using UnityEngine;
using Facebook.MiniJSON;
using TdF.Player;
using Selrolor.TdF;

/// <summary>
/// One objective's type with its current and target counts; both properties below derive their
/// result from Type alone.
/// </summary>
public class CompetitionObjectivesSingleData
{
    #region Fields
    public CareerObjectiveType Type;
    public int CurrentValue;
    public int TargetValue;
    public int TargetValueSpecial;
    #endregion
    #region Properties
    /// <summary>
    /// Several types share a name: BE_TOP_1_STAGE_RANKING and all three tutorial objectives give
    /// "1", and SPRINT_POINTS and BE_TOP_X_SPRINT_RANKING both give "4". A type not listed yields a
    /// descriptive text rather than a name.
    /// </summary>
    public string ImageName
    {
        get
        {
            switch (Type)
            {
                case CareerObjectiveType.BE_TOP_1_STAGE_RANKING:
                    return "1";
                case CareerObjectiveType.BE_TOP_X_STAGE_RANKING:
                    return "2";
                case CareerObjectiveType.SPRINT_POINTS:
                    return "4";
                case CareerObjectiveType.MOUNTAIN_POINTS:
                    return "5";
                case CareerObjectiveType.BE_TOP_X_TIME_RANKING:
                    return "2";
                case CareerObjectiveType.DEFEND_TIME_RANKING_JERSEY:
                    return "8";
                case CareerObjectiveType.BE_TOP_X_SPRINT_RANKING:
                    return "4";
                case CareerObjectiveType.DEFEND_SPRINT_RANKING_JERSEY:
                    return "9";
                case CareerObjectiveType.BE_TOP_X_MOUNTAIN_RANKING:
                    return "5";
                case CareerObjectiveType.DEFEND_MOUNTAIN_RANKING_JERSEY:
                    return "11";
                case CareerObjectiveType.OBJECTIVE_TUTORIAL_1:
					return "1";
                case CareerObjectiveType.OBJECTIVE_TUTORIAL_2:
                    return "1";
                case CareerObjectiveType.OBJECTIVE_TUTORIAL_3:
                    return "1";
                default:
                    return "CompetitionObjectivesSingleData ImageName error";
            }
        }
    }
    /// <summary>
    /// The default label sits on the time-ranking branch, so stage, time and tutorial objectives
    /// and any unlisted type all map to TIME_RANKING_JERSEY; only the sprint and mountain types
    /// pick another jersey.
    /// </summary>
    public JerseyType RelatedToJersey
    {
        get
        {
            switch (Type)
            {
                case CareerObjectiveType.BE_TOP_1_STAGE_RANKING:
                case CareerObjectiveType.BE_TOP_X_STAGE_RANKING:
                default:
                    return JerseyType.TIME_RANKING_JERSEY;
                case CareerObjectiveType.SPRINT_POINTS:
                case CareerObjectiveType.BE_TOP_X_SPRINT_RANKING:
                case CareerObjectiveType.DEFEND_SPRINT_RANKING_JERSEY:
                    return JerseyType.SPRINT_RANKING_JERSEY;
                case CareerObjectiveType.MOUNTAIN_POINTS:
                case CareerObjectiveType.BE_TOP_X_MOUNTAIN_RANKING:
                case CareerObjectiveType.DEFEND_MOUNTAIN_RANKING_JERSEY:
                    return JerseyType.MOUNTAIN_RANKING_JERSEY;
            }
        }
    }
    #endregion
}

public class CompetitionStateData
{
    #region Fields
    public string ClosestEnemyTeam = "ClosestEnemyTeam";

    public CompetitionStaticData StaticData;
    /// <summary>
    /// Persistent per-competition record. Most properties below only pass through to it, and
    /// LoadDynamicData replaces the whole object, so the values they expose change with each load.
    /// </summary>
    LVL3ProgressData progressData;

    public long LastPlayedGameplayStage;

    public List<TeamData> TourTeams;
    public List<EtapeData> EtapesDataList;
    /// <summary>
    /// Lazily built flat list of every cyclist in TourTeams. It is set to null whenever teams
    /// change (load, Reset, replacement) so that the next TourCyclists read rebuilds it.
    /// </summary>
    public List<CyclistData> _tourCyclists;

    public long SelectedEtapeId;

    //result of last stage
    public bool PlayerWonLastStage;
    public bool PlayerAlmostLostLastStage;
    public bool PlayerAlmostWonLastStage;
    public bool LastStageWasFlat;
    #endregion
    #region Constructor 
    /// <summary>
    /// Creates only empty containers and a fresh progress record keyed by CompetitionId; stages and
    /// teams are filled in later by Init, InitializeWithTeam or LoadDynamicData. StaticData and
    /// EtapesDataList are assigned before the objectives object receives this instance.
    /// </summary>
    public CompetitionStateData(CompetitionStaticData _data)
    {
        this.StaticData = _data;
        EtapesDataList = new List<EtapeData>();
        progressData = new LVL3ProgressData(_data.CompetitionId);
        progressData.ObjectivesData = new CompetitionObjectivesData(this);
        TourTeams = new List<TeamData>();
    }
    #endregion
    #region Properties
    public bool IsInProgress
    {
        get
        {
            // Before any record exists the competition counts as not started.
            if (progressData != null)
            {
                return progressData.Started;
            }
            return false;
        }
    }

    public bool RestDayEnabled
    {
        get
        {
            return progressData.RestDayEnabled;
        }
        set
        {
            progressData.RestDayEnabled = value;
        }
    }

    public int EnergyPointsAvailable
    {
        get
        {
            return progressData.EnergyPointsAvailable;
        }
        set
        {
            progressData.EnergyPointsAvailable = value;
        }
    }

    public int ReplacementsLeft
    {
        get
        {
            return progressData.ReplacementsCounter;
        }

        set
        {
            progressData.ReplacementsCounter = value;
        }
    }

    /// <summary>
    /// True only when the player team exists with at least five cyclists; a missing team or list,
    /// or four riders, counts as not created.
    /// </summary>
    public bool TeamCreated
    {
        get
        {
            if (PlayerTeam != null && PlayerTeam.Cyclists != null && PlayerTeam.Cyclists.Count >= 5)
            {
                return true;
            }
            return false;
        }
    }
    public TeamData PlayerTeam { get; private set; }

    /// <summary>
    /// Built on first read by appending each team's Cyclists in TourTeams order; changes made to
    /// teams later are not seen until the cache is set to null.
    /// </summary>
    public List<CyclistData> TourCyclists
    {
        get
        {
            if (_tourCyclists == null)
            {
                _tourCyclists = new List<CyclistData>();
                foreach (TeamData item in TourTeams)
                {
                    _tourCyclists.AddRange(item.Cyclists);
                }
            }
            return _tourCyclists;
        }
    }

    public CompetitionObjectivesData Objectives
    {
        get
        {
            return progressData.ObjectivesData;
        }
    }
    public List<EtapeObjectivesData> StageObjectives
    {
        get
        {
            return progressData.StageObjectivesData;
        }
    }
    /// <summary>
    /// Performance is divided by 5, so Performance 3 gives 0.6. With no objectives object the
    /// result is 0.
    /// </summary>
    public float ObjectivesProgression
    {
        get
        {
            if (progressData.ObjectivesData != null)
            {
                return progressData.ObjectivesData.Performance / 5f;
            }
            return 0;
        }
    }

    /// <summary>
    /// Fraction of stages already completed: on stage 3 of 5, (3 - 1) / 5 = 0.4.
    /// </summary>
    public float Progress
    {
        get
        {
            return (float)(CurrentEtapeNumber - 1) / (float)AmountOfStages;
        }
    }
    public int AmountOfStages
    {
        get
        {
            return EtapesDataList.Count;
        }
    }
    /// <summary>
    /// A stored id of zero or less is treated as unset: the getter writes the first stage's id, or
    /// -1 with no stages, back through the setter before returning it. With no stages it stays -1,
    /// so every read repeats this step.
    /// </summary>
    public long CurrentEtapeId
    {
        get
        {
            if (progressData.CurrentEtapeId <= 0)
            {
                CurrentEtapeId = EtapesDataList.Count > 0 ? EtapesDataList[0].StaticData.EtapeId : -1;
            }
            return progressData.CurrentEtapeId;
        }
        set
        {
            progressData.CurrentEtapeId = value;
        }
    }

    /// <summary>
    /// 1-based position of the current stage in EtapesDataList: an id matching the third entry
    /// gives 3. An id not found makes FindIndex return -1, so the result is 0.
    /// </summary>
    public int CurrentEtapeNumber
    {
        get
        {
            return EtapesDataList.FindIndex((e) => { return e.StaticData.EtapeId == CurrentEtapeId; }) + 1;
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// For CompetitionId 7 this gives "SAVE_COMPETITION_7".
    /// </summary>
    public string GetSaveTag()
    {
        return "SAVE_COMPETITION_" + StaticData.CompetitionId;
    }

    /// <summary>
    /// Writes only when the dirty flag is set; SetAsSaved clears that flag, and so does Reset when
    /// called from init or without saving.
    /// </summary>
    public void SaveProgressIfNeeded()
    {
        if (progressData.ShouldBeSaved)
        {
            SaveDynamicData(null, false);
        }
    }

    /// <summary>
    /// Both serialized forms are cleared and rebuilt so that each list matches TourTeams one-to-one
    /// by index; LoadDynamicData rebuilds teams in that same order.
    /// </summary>
    public void SaveTeamJsonInProgressData()
    {
        progressData.TourTeamsJson.Clear();
        progressData.TourTeamsJsonObjects.Clear();

        for (int i = 0; i < TourTeams.Count; ++i)
        {
            progressData.TourTeamsJson.Add(TourTeams[i].SaveToJson());
            progressData.TourTeamsJsonObjects.Add(TourTeams[i].SaveToJsonObject());
        }
    }

    //Saving/Loading methods
    public void SaveDynamicData(System.Action callback = null, bool saveOnlyLvl3 = false)
    {
        // While the mandatory tutorial runs nothing is written, but the callback still fires so
        // that callers waiting on it can continue.
        if (TutorialController.IsMandatoryTutorialInProgress())
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // Teams are serialized into the record first so that the stored data includes their
        // current state.
        SaveTeamJsonInProgressData();
        // The caller's callback is invoked from the completion handler of the profile's save, and
        // saveOnlyLvl3 is forwarded unchanged.
        Singleton<PlayerProfile>.Instance.PlayerProgress.SaveLVL3ProgressData(progressData, StaticData.CompetitionId, () =>
        {
            UnityEngine.Debug.Log("Yay, saved!");
            if (callback != null)
            {
                callback();
            }
        }, saveOnlyLvl3);

    }
    /// <summary>
    /// All work happens inside the load's completion handler, so callers must wait for the callback
    /// before reading teams, PlayerTeam or progress values.
    /// </summary>
    public void LoadDynamicData(System.Action callback)
    {
        Singleton<PlayerProfile>.Instance.PlayerProgress.GetLVL3ProgressData(StaticData.CompetitionId, (data) =>
        {
            progressData = data;
            
            // The string JSON list takes precedence over the object list. When both are empty,
            // InitTourTeams runs, but it adds teams only if TourTeams is empty, so teams already
            // present are kept.
            if (progressData.TourTeamsJson.Count > 0)
            {
                TourTeams.Clear();
                for (int i = 0; i < progressData.TourTeamsJson.Count; ++i)
                {
                    // Each team is created blank and then filled from its entry, so index i
                    // follows the order in which SaveTeamJsonInProgressData wrote them.
                    TourTeams.Add(new TeamData(null, true));
                    TourTeams[i].LoadFromJson(progressData.TourTeamsJson[i]);
                }
            }
            else if (progressData.TourTeamsJsonObjects.Count > 0)
            {
                TourTeams.Clear();
                for (int i = 0; i < progressData.TourTeamsJsonObjects.Count; ++i)
                {
                    TourTeams.Add(new TeamData(null, true));
                    TourTeams[i].LoadFromJsonObject(progressData.TourTeamsJsonObjects[i]);
                }
            }
            else
            {
                InitTourTeams();
            }

            // PlayerTeam is null when no loaded team has the player flag.
            PlayerTeam = TourTeams.Find(t => t.IsPlayerTeam);

            // The teams were replaced, so the cached cyclist list is dropped and rebuilt on its
            // next read.
            if (_tourCyclists != null)
            {
                _tourCyclists.Clear();
            }
            _tourCyclists = null;

            // A rest day is valid only right after a stage listed in RestDaysList.
            // CurrentEtapeNumber - 1 is the stage just completed, so with current stage 6 the
            // check is for a rest day after stage 5; if none is listed, the flag is cleared.
            if (RestDayEnabled && !IsRestDayAfterEtape(CurrentEtapeNumber - 1))
            {
                UnityEngine.Debug.LogError("Detected problem with rest day of the competition - fixing...");
                RestDayEnabled = false;
            }

            if (callback != null)
            {
                callback();
            }
        });
    }
    #endregion

    /// <summary>
    /// Builds stages, stage objectives and teams, then resets progress and the stages' and teams'
    /// own state. Reset runs with fromInit set, so the dirty flag ends up cleared and nothing is
    /// marked for saving.
    /// </summary>
    public void Init()
    {
        InitIfNeeded(true);

        Reset(false, true, true);
    }
    /// <summary>
    /// Marks the competition as not started, rewinds to the first stage, advances the season
    /// pointer, logs analytics with the competition name and notifies the rate-app helper. At least
    /// one stage must exist, since index 0 is read. An achievement is reported only when the
    /// competition id equals 1002.
    /// </summary>
    public void Finish()
    {
        if (StaticData.CompetitionId == 1002)
        {
            Singleton<SocialManager>.Instance.ReportAchievement(ChallengeType.TDF_COMPETITION_FINISHED);
        }

        progressData.Started = false;

        CurrentEtapeId = EtapesDataList[0].StaticData.EtapeId;

        SeasonSwitchToNextCompetition();

        Singleton<FacebookManager>.Instance.LogFacebookEvent("CareerFinish_" + StaticData.Name, null, Singleton<PlayerProfile>.Instance.GetSeasonNumber());
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CareerFinish:" + StaticData.Name);

        Singleton<RateAppHelper>.Instance.HandleCompetition();
    }
    /// <summary>
    /// Resets progress and the stages' and teams' state without clearing the dirty flag, moves the
    /// season to the next competition, then hands the reset record to the level-1 progress data.
    /// </summary>
    public void LeaveCompetition()
    {
        Reset(false, false, true);

        SeasonSwitchToNextCompetition();

        Singleton<PlayerProfile>.Instance.PlayerProgress.GetLVL1ProgressData().Update(progressData);
    }

    /// <summary>
    /// Compares the Order of this competition with the next one to detect a wrap-around: from Order
    /// 8 to Order 1 the season number goes up by one and the season-end popup flag is set, while a
    /// higher next Order leaves the season unchanged. The next competition is used without a null
    /// check.
    /// </summary>
    private void SeasonSwitchToNextCompetition()
    {
        CompetitionStateData nextCompetitionStateData = GameDataManager.Instance.CareerStateData.FindNextCompetition(StaticData.CompetitionId);

        Singleton<PlayerProfile>.Instance.SetSeasonCurrentCompetitionId(nextCompetitionStateData.StaticData.CompetitionId);
        if (nextCompetitionStateData.StaticData.CompetitionId == 1002)
        {
            Singleton<SocialManager>.Instance.ReportAchievement(ChallengeType.TDF_COMPETITION_REACHED);
        }
        bool newSeasonBegan = StaticData.Order > nextCompetitionStateData.StaticData.Order;
        if (newSeasonBegan)
        {
            Singleton<PlayerProfile>.Instance.SetSeasonNumber(Singleton<PlayerProfile>.Instance.GetSeasonNumber() + 1);
            Singleton<PlayerProfile>.Instance.ShowSeasonEndPopup = true;
        }
    }

    /// <summary>
    /// Puts progress back to its starting values: first stage current and selected, rest day off,
    /// energy 0, replacements back to MaxReplacementsAllowed, replaced ids cleared and all
    /// objectives reset. With dontResetChildrenElements true, the stages and teams keep their own
    /// state.
    /// </summary>
    public void Reset(bool dontResetChildrenElements = false, bool fromInit = false, bool save = true)
    {
        progressData.Started = false;
        CurrentEtapeId = EtapesDataList.Count > 0 ? EtapesDataList[0].StaticData.EtapeId : -1;
        SelectedEtapeId = CurrentEtapeId;
        progressData.RestDayEnabled = false;
        progressData.EnergyPointsAvailable = 0;
        progressData.ReplacementsCounter = StaticData.MaxReplacementsAllowed;
        progressData.ClearReplacedCyclistsIds();
        if (progressData.ObjectivesData != null)
        {
            progressData.ObjectivesData.Reset();
        }
        if (progressData.StageObjectivesData != null)
        {
            for (int i = 0; i < progressData.StageObjectivesData.Count; ++i)
            {
                progressData.StageObjectivesData[i].Reset();
            }
        }

        if (!dontResetChildrenElements)
        {
            for (int i = 0; i < EtapesDataList.Count; i++)
            {
                EtapesDataList[i].Reset();
            }

            for (int i = 0; i < TourTeams.Count; i++)
            {
                TourTeams[i].Reset();
            }
        }

        // The cyclist cache is dropped so that it cannot outlive the reset teams.
        if (_tourCyclists != null)
        {
            _tourCyclists.Clear();
        }
        _tourCyclists = null;

        TeamData playerTeam = PlayerTeam;
        if(playerTeam == null)
        {
            playerTeam = TourTeams.Find(t => t.IsPlayerTeam);
        }

        // The dirty flag is cleared only for init or no-save resets; otherwise it is left as it
        // was.
        if (fromInit || !save)
            progressData.ShouldBeSaved = false;
    }
    public void SetAsSaved()
    {
        progressData.ShouldBeSaved = false;
    }

    /// <summary>
    /// Stage data is created only when the list is empty, so repeated calls add no duplicates.
    /// Stage objectives are created one per stage in the same order, which GetStageObjective and
    /// GetLastPlayedStageObjective rely on when they index by position.
    /// </summary>
    void InitIfNeeded(bool dontResetChildrenElements = false)
    {
        if (EtapesDataList.Count <= 0)
        {
            for (int i = 0; i < StaticData.EtapeStaticDataList.Count; i++)
            {
                EtapesDataList.Add(new EtapeData(StaticData.EtapeStaticDataList[i]));
            }

            if (CurrentEtapeId < 0)
            {
                CurrentEtapeId = EtapesDataList.Count > 0 ? EtapesDataList[0].StaticData.EtapeId : -1;
            }
        }

        if (progressData.StageObjectivesData == null || progressData.StageObjectivesData.Count <= 0)
        {
            progressData.StageObjectivesData = new List<EtapeObjectivesData>();
            if (EtapesDataList != null)
            {
                for (int i = 0; i < EtapesDataList.Count; ++i)
                {
                    progressData.StageObjectivesData.Add(new EtapeObjectivesData(EtapesDataList[i]));
                }
            }
        }

        InitTourTeams();
    }

    /// <summary>
    /// Runs only when no teams exist. Team ids and strengths are parallel lists: a missing strength
    /// defaults to 1.0, and an id with no static team is skipped, so TourTeams can be shorter than
    /// the id list. No player team is added here.
    /// </summary>
    public void InitTourTeams()
    {
        if (TourTeams.Count <= 0)
        {
            List<int> teamsIds = GetParticipatingTeams();
            List<float> teamsStrengths = GetParticipatingTeamsStrengths();
            for (int i = 0; i < teamsIds.Count; i++)
            {
                TeamStaticData teamStaticData = GameDataManager.Instance.TeamsStaticDataList.Find(t => t.TeamId == teamsIds[i]);
                float teamStrength = teamsStrengths.Count > i ? teamsStrengths[i] : 1.0f;
                if (teamStaticData != null)
                {
                    TourTeams.Add(new TeamData(teamStaticData, false, false, null, -1, teamStrength));
                }

            }
        }
    }

    /// <summary>
    /// Starts the competition: it resets without saving, puts the given team's clone, or a blank
    /// player team when none is given, at index 0 of TourTeams, then adds the AI teams the same way
    /// InitTourTeams does, and marks the competition as started.
    /// </summary>
    public void InitializeWithTeam(TeamData teamData, bool saveData = true)
    {
        Reset(false, false, false);

        TourTeams.Clear();
        PlayerTeam = teamData != null ? teamData.Clone() : new TeamData(null, true);
        TourTeams.Add(PlayerTeam);

        List<int> teamsIds = GetParticipatingTeams();
        List<float> teamsStrengths = GetParticipatingTeamsStrengths();
        for (int i = 0; i < teamsIds.Count; i++)
        {
            TeamStaticData teamStaticData = GameDataManager.Instance.TeamsStaticDataList.Find(t => t.TeamId == teamsIds[i]);
            float teamStrength = teamsStrengths.Count > i ? teamsStrengths[i] : 1.0f;

            if (teamStaticData != null)
            {
                TourTeams.Add(new TeamData(teamStaticData, false, false, null, -1, teamStrength));
            }
        }

        progressData.Started = true;

        // The competition is recorded as the last one played in the player state, and that state
        // is saved right away, independently of saveData.
        Singleton<GameDataManager>.Instance.PlayerStateData.LastPlayedCompetitionId = StaticData.CompetitionId;
        Singleton<PlayerProfile>.Instance.SavePlayerStateData();

        // Guarantees a leader: if no cyclist is marked, the first one is chosen. The team must
        // therefore have at least one cyclist, since index 0 is read.
        bool playerHasLeader = false;
        for (int i = 0; i < PlayerTeam.Cyclists.Count; i++)
        {
            if (PlayerTeam.Cyclists[i].IsPlayerSelectedLeader)
            {
                playerHasLeader = true;
                break;
            }
        }

        if (!playerHasLeader)
        {
            PlayerTeam.Cyclists[0].IsPlayerSelectedLeader = true; // insurance
        }

        if (saveData)
        {
            SaveDynamicData();
        }

        // Start analytics are skipped during the mandatory tutorial, just as SaveDynamicData skips
        // writing then.
        if (!TutorialController.IsMandatoryTutorialInProgress())
        {
            Singleton<FacebookManager>.Instance.LogFacebookEvent("CareerStart_" + StaticData.Name, null, Singleton<PlayerProfile>.Instance.GetSeasonNumber());
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CareerStart:" + StaticData.Name);
        }
    }

    #region Data getters
    public int GetNumberOfEtapes()
    {
        return StaticData.NumberOfEtapes;
    }

    /// <summary>
    /// Returns null when no stage has the selected id.
    /// </summary>
    public EtapeData GetSelectedEtapeData()
    {
        return EtapesDataList.Find(e => e.StaticData.EtapeId == SelectedEtapeId);
    }

    /// <summary>
    /// RestDaysList holds the stage numbers after which a rest day follows; a null list means there
    /// are none.
    /// </summary>
    public bool IsRestDayAfterEtape(int etapeNumber)
    {
        if (StaticData.RestDaysList != null && StaticData.RestDaysList.Contains(etapeNumber))
        {
            return true;
        }
        return false;
    }

    public List<int> GetRestDays()
    {
        return StaticData.RestDaysList;
    }

    public List<int> GetParticipatingTeams()
    {
        return StaticData.ParticipatingTeamsIdList;
    }

    public List<float> GetParticipatingTeamsStrengths()
    {
        return StaticData.ParticipatingTeamsOverridenStrengthsList;
    }

    public int GetNumberOfParticipatingTeams()
    {
        return StaticData.ParticipatingTeamsIdList.Count;
    }
    #endregion

    /// <summary>
    /// Replacement is allowed only on a rest day; the remaining replacements are checked separately
    /// in ReplaceCyclist.
    /// </summary>
    public bool CanReplaceCyclists()
    {
        return progressData.RestDayEnabled;
    }

    public bool IsAnyCyclistNotFullEnergy()
    {
        for(int i=0;i<PlayerTeam.Cyclists.Count;i++)
        {
            if(PlayerTeam.Cyclists[i].Energy < CyclistData.FULL_ENERGY)
            {
                return true;
            }
        }
        return false;
    }

    public int HowManyCyclistsCanBeReplaced()
    {
        return progressData.ReplacementsCounter;
    }

    public int[] GetReplacedCyclistsIds()
    {
        return progressData.GetReplacedCyclistsIds();
    }

    /// <summary>
    /// Returns true when the roster changed. A new cyclist who is already in the team swaps
    /// positions with the old one and uses no replacement; otherwise, if replacements remain, the
    /// new cyclist takes the old one's slot and race state. Returns false when the rest day is off,
    /// newCyclist is null or not owned, or no replacements are left.
    /// </summary>
    public bool ReplaceCyclist(int currentSelectedID, CyclistData newCyclist)
    {
        if (progressData.RestDayEnabled)
        {
            // currentSelectedID must be a valid index into the player's cyclists.
            Helpers.AssertError(currentSelectedID >= 0 && currentSelectedID < PlayerTeam.Cyclists.Count, "CompetitionStateData::ReplaceCyclist - wrong selected ID: "+ currentSelectedID + ", cyclists count in the team: " + PlayerTeam.Cyclists.Count);
            CyclistData oldCyclist = PlayerTeam.Cyclists[currentSelectedID];

            if (newCyclist != null && Singleton<PlayerInventory>.Instance.BoughtCyclistsIds.Contains(newCyclist.StaticData.CyclistId))
            {
                CyclistData alreadyInTeamNewCyclist = PlayerTeam.Cyclists.Find(c => c.StaticData.CyclistId == newCyclist.StaticData.CyclistId);
                if (alreadyInTeamNewCyclist != null)
                {
                    // Two existing team members trade slots, e.g. slots 1 and 3, and the roster
                    // itself stays the same.
                    int newCyclistIndexInTeam = PlayerTeam.Cyclists.IndexOf(alreadyInTeamNewCyclist);
                    int oldCyclistIndexInTeam = PlayerTeam.Cyclists.IndexOf(oldCyclist);
                    PlayerTeam.Cyclists[newCyclistIndexInTeam] = oldCyclist;
                    PlayerTeam.Cyclists[oldCyclistIndexInTeam] = alreadyInTeamNewCyclist;
                    return true;
                }
                else if (progressData.ReplacementsCounter > 0)
                {
                    // The index is taken before Remove so that Insert puts the newcomer into the
                    // same slot.
                    int newCyclistIndexInTeam = PlayerTeam.Cyclists.IndexOf(oldCyclist);
                    PlayerTeam.Cyclists.Remove(oldCyclist);

                    newCyclist.TeamData = PlayerTeam;
                    PlayerTeam.Cyclists.Insert(newCyclistIndexInTeam, newCyclist);
                    // Time, points, jersey flags and leader status carry over so the team's
                    // standings and leader continue unchanged.
                    newCyclist.Energy = oldCyclist.Energy;
                    newCyclist.TotalTime = oldCyclist.TotalTime;
                    newCyclist.SprintPoints = oldCyclist.SprintPoints;
                    newCyclist.MountainPoints = oldCyclist.MountainPoints;
                    newCyclist.CombinedRankingPoints = oldCyclist.CombinedRankingPoints;
                    newCyclist.JerseyType = oldCyclist.JerseyType;
                    newCyclist.IsTimeRankingJerseyWearer = oldCyclist.IsTimeRankingJerseyWearer;
                    newCyclist.IsSprintRankingJerseyWearer = oldCyclist.IsSprintRankingJerseyWearer;
                    newCyclist.IsMountainRankingJerseyWearer = oldCyclist.IsMountainRankingJerseyWearer;
                    newCyclist.IsAdditionalRankingJerseyWearer = oldCyclist.IsAdditionalRankingJerseyWearer;
                    newCyclist.IsPlayerSelectedLeader = oldCyclist.IsPlayerSelectedLeader;

                    // One replacement is spent and the old cyclist's id is recorded; Reset
                    // restores the counter and clears the ids.
                    progressData.ReplacementsCounter--;
                    progressData.AddReplacedCyclistId(oldCyclist.StaticData.CyclistId);

                    // Stored team JSON, the tour cyclist cache and the team's cache are refreshed
                    // so that they reflect the new roster.
                    SaveTeamJsonInProgressData();

                    _tourCyclists = null;
                    PlayerTeam.ResetCache();

                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Acts only when the finished stage is both current and selected, so replaying an earlier
    /// stage changes nothing. With five stages and the third current, CurrentEtapeNumber is 3 and 5
    /// &gt; 3, so EtapesDataList[3], the fourth stage, becomes current; after the fifth, 5 &gt; 5
    /// fails and Finish runs.
    /// </summary>
    public void UnlockNextEtapeIfNeeded(long etapeId, int etapeNumber)
    {
        if (etapeId == CurrentEtapeId && SelectedEtapeId == CurrentEtapeId)
        {
            // The rest-day check uses the number of the stage just completed.
            if (IsRestDayAfterEtape(etapeNumber))
            {
                RestDayEnabled = true;
            }

            GameDataManager.Instance.CareerStateData.SendWinRatioAnalytics(false);
            GameDataManager.Instance.CareerStateData.HandleWinRatioAnalytics(true);

            // CurrentEtapeNumber is 1-based, so used as an index it names the next stage.
            if (EtapesDataList.Count > CurrentEtapeNumber)
            {
                CurrentEtapeId = EtapesDataList[CurrentEtapeNumber].StaticData.EtapeId;
            }
            else
            {
                Finish();
            }
        }
    }

    /// <summary>
    /// Asks for confirmation to skip, with {0} in the description replaced by the next
    /// competition's name. The dialog appears only if the screen manager and its confirm modal
    /// exist; otherwise nothing happens.
    /// </summary>
    public static void SkipToNextCompetition(int _UILevel, System.Action refreshCurrentScreenCallback)
    {
        CompetitionStateData competition = Singleton<GameDataManager>.Instance.CareerStateData.FindNextCompetition(Singleton<PlayerProfile>.Instance.GetSeasonCurrentCompetitionId());
            if (ScreenManager.Instance != null && ScreenManager.Instance.ConfirmModal != null)
                ScreenManager.Instance.ConfirmModal.Setup(Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_SKIP_COMPETITION_POPUP_TITLE"), Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_SKIP_COMPETITION_POPUP_DESCRIPTION").Replace("{0}", competition.StaticData.Name), Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_SKIP_COMPETITION_POPUP_BUTTON_CONFIRM"), Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_SKIP_COMPETITION_POPUP_BUTTON_CANCEL"), (answer) =>
                {
                    LeaveCompetitionConfirmed(answer, _UILevel, refreshCurrentScreenCallback);
                });
    }

    /// <summary>
    /// A cancelled dialog does nothing. On confirm, the current competition is left and the season
    /// number is read before and after, so a season change can be detected.
    /// </summary>
    static void LeaveCompetitionConfirmed(bool confirmed, int _UILevel, System.Action refreshCurrentScreenCallback)
    {
        if (confirmed)
        {
            CompetitionStateData competition = Singleton<GameDataManager>.Instance.CareerStateData.FindCompetition(Singleton<PlayerProfile>.Instance.GetSeasonCurrentCompetitionId());
            int prevSeasonNumber = Singleton<PlayerProfile>.Instance.GetSeasonNumber();
            competition.LeaveCompetition();

            //GA analytics
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Skipped::Competition_" + competition.StaticData.NameLocalizationId);
            int currentSeasonNumber = Singleton<PlayerProfile>.Instance.GetSeasonNumber();

            // The season-over popup shows when the season number changed or the popup flag is set,
            // and navigation waits until that popup is confirmed; otherwise navigation happens at
            // once.
            if (prevSeasonNumber != currentSeasonNumber
                || Singleton<PlayerProfile>.Instance.ShowSeasonEndPopup)
            {
                if (ScreenManager.Instance != null && ScreenManager.Instance.SeasonOverModal != null)
                    ScreenManager.Instance.SeasonOverModal.Setup(() =>
                    {
                        NewSeasonPopupConfirmed(_UILevel, refreshCurrentScreenCallback);
                    });
            }
            else
            {
                ScreenManager.Instance.GoToUILevel(_UILevel, 1, refreshCurrentScreenCallback);
            }
        }
    }

    static void NewSeasonPopupConfirmed(int _UILevel, System.Action refreshCurrentScreenCallback)
    {
        ScreenManager.Instance.GoToUILevel(_UILevel, 1, refreshCurrentScreenCallback);
    }

    /// <summary>
    /// Matched by stage id rather than by position, so list order does not matter here.
    /// </summary>
    public EtapeObjectivesData GetCurrentStageObjective()
    {
        if (StageObjectives != null)
        {
            return StageObjectives.Find(e => e.EtapeDataReference.StaticData.EtapeId == CurrentEtapeId);
        }
        return null;
    }

    /// <summary>
    /// Index CurrentEtapeNumber - 2: with stage 4 current it is 2, the third stage. When that index
    /// is 0 or less, or past the list, the result is the first stage while the competition is
    /// running and the last stage once it is not.
    /// </summary>
    public EtapeData GetLastPlayedStageData()
    {
        int lastPlayedEtapeNumber = CurrentEtapeNumber - 1 - 1; //minus one due to the fact this is indexed from 0, second minus one due to the fact we want the one before the last

        if (EtapesDataList != null && EtapesDataList.Count > lastPlayedEtapeNumber && lastPlayedEtapeNumber > 0)
        {
            return EtapesDataList[lastPlayedEtapeNumber];
        }
        else
        {
            if (EtapesDataList != null && EtapesDataList.Count > 0)
            {
                if (progressData.Started)
                {
                    return EtapesDataList[0];
                }
                else
                {
                    return EtapesDataList[EtapesDataList.Count - 1];
                }
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Same index rule and fallbacks as GetLastPlayedStageData, applied to the stage objectives
    /// list.
    /// </summary>
    public EtapeObjectivesData GetLastPlayedStageObjective()
    {
        int lastPlayedEtapeIndex = CurrentEtapeNumber - 1 - 1; //minus one due to the fact this is indexed from 0, second minus one due to the fact we want the one before the last

        if (StageObjectives != null && StageObjectives.Count > lastPlayedEtapeIndex && lastPlayedEtapeIndex > 0)
        {
            return StageObjectives[lastPlayedEtapeIndex];
        }
        else
        {
            if (StageObjectives != null && StageObjectives.Count > 0)
            {
                if (progressData.Started)
                {
                    return StageObjectives[0];
                }
                else
                {
                    return StageObjectives[StageObjectives.Count - 1];
                }
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// number is 1-based and must be at least 1; number 3 reads index 2, and a number past the list
    /// returns null.
    /// </summary>
    public EtapeObjectivesData GetStageObjective(int number)
    {
        if (StageObjectives != null && StageObjectives.Count > number - 1)
        {
            return StageObjectives[number - 1];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Full reset that also clears the dirty flag, so SaveProgressIfNeeded writes nothing
    /// afterwards.
    /// </summary>
    public void SetAsNotStarted()
    {
        Reset(false, false, false);
    }
}
