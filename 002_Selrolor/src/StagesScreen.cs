/*
 * Drives the career-competition screen, which shows a sliding panel of pages (objectives, team,
 * rankings, stage details and one page per rest day) and a strip of stage buttons along the
 * bottom. TransitionIn reads the selected competition, rebuilds every stage button and rest-day
 * page, and chooses between two modes. In the tabbed flow, used before the competition starts, the
 * player steps through pages with next/prev arrows and confirms a team. In the stage-browsing
 * mode, entered through changeBehaviour, the player picks stages from the button strip.
 * toggleReplacement and updateAlloweds are registered as callbacks on each team controller so that
 * cyclist swaps refresh league and busy markers. toGame spends stamina and loads gameplay, or
 * simulates time trials.
 */
using DG.Tweening;
using Selrolor.Belvinia.Entities;
using Selrolor.Resources;
using Stores;
using Stores.Purchase;
using System;
using System.Collections.Generic;
using System.Linq;
using TdF.Player;
using UnityEngine;
using UnityEngine.UI;

public class StagesScreen : AbstractScreen {
    /// <summary>
    /// Sliding page container; page indexes 0, 1 and 2 are the objectives, team and rankings pages,
    /// and stage details sit at stageDetailsScreenIndexOnDraggedPanel.
    /// </summary>
    public DraggedPanel draggedPanel;
    public List<TwoStatesButton> tabsList;
    public Button nextButton;
    public Button prevButton;

    public GameObject stageButtonsPrefab;
    public RectTransform controllersContainer;
    /// <summary>
    /// Bottom-strip buttons in creation order; rest-day buttons are mixed in right after the stage
    /// they follow, so indexes here do not match stage numbers.
    /// </summary>
    public List<StageButtonController> bottomButtonsList;
    public ScrollRect BottomButtonsScrollRect;
    public GameObject BottomButtonsContainer;

    public GameObject stageContentPrefab;

    public GameObject PrefabRestDays;

    [SerializeField]
    List<Color> recommendedLabelColors;


    public GameObject teamManagment;
    public TeamController teamController;

    public GameObject bronze2;
    public GameObject silver2;
    public GameObject gold2;

    public ReplacementController replacementController;

    public GameObject tabsContainer;

    /// <summary>
    /// League categories the selected competition allows; it is refreshed in TransitionIn and
    /// checked against every cyclist in updateAlloweds and goToNext.
    /// </summary>
    public List<LeagueCategory> accepted;

    public PageView TeamPageController;

    public EnergyFillController EnergyFillController;

    [SerializeField]
    TMPro.TextMeshProUGUI teamSelectionScreenRecommendedTeamLabel;
    /// <summary>
    /// Expected to hold at least three badges, in the order bronze, silver, gold, to match
    /// setAccepteds.
    /// </summary>
    [SerializeField]
    List<GameObject> teamSelectionScreenAcceptedLeagues;

    public RankingController rankingController;
    public RectTransform rankingContainer;

    public ObjectivesController objectivesController;

    /// <summary>
    /// Selected competition cached at the start of each TransitionIn; most of the stage logic reads
    /// this cached copy.
    /// </summary>
    CompetitionStateData competitionStateData;

    /// <summary>
    /// Team controller that last raised a callback, either the main team controller or a rest day's
    /// own one; updateAlloweds marks cards on this one.
    /// </summary>
    TeamController currentTeamController;

    /// <summary>
    /// Rest-day page controllers in the order their pages were added; cleared and refilled on every
    /// TransitionIn.
    /// </summary>
    public List<RestDaysController> RestDays;

    public override void Build() {
        base.Build();

        // Both callbacks must be wired before any cyclist swap, so that swaps on the main team
        // page refresh the replacement panel and the league markers.
        teamController.changeEnvironmentCallback = toggleReplacement;
        teamController.changeTeamSetCallback = updateAlloweds;
    }

    public StageContainerController stageController;

    /// <summary>
    /// Back navigation is handled step by step. It first closes an open replacement panel. Outside
    /// the tabbed flow it then goes from rankings (page 2) to the team page, and from any page
    /// below stage details back to stage details. Only after that does it hide the controls and let
    /// the base class leave the screen.
    /// </summary>
    public override AbstractScreen CustomPrevScreen() {
        if (InReplace) {
            currentTeamController.ToTeamManagment(false);
            replacementController.gameObject.SetActive(false);
            return this;
        }

        // breadcrumbsActives is true only in the tabbed pre-start flow, where these in-screen
        // shortcuts are skipped.
        if (!breadcrumbsActives && draggedPanel.GetCurrentID() == 2) {
            ShowTeamBeforeGameplay();

            return this;
        } else if (!breadcrumbsActives && (draggedPanel.GetCurrentID() < stageDetailsScreenIndexOnDraggedPanel)) {
            draggedPanel.GoTo(stageDetailsScreenIndexOnDraggedPanel, 0f, true, true);

            RefreshStageContent();

            return this;
        } else {
            controllersContainer.gameObject.SetActive(false);
            prevButton.gameObject.SetActive(false);
            nextButton.gameObject.SetActive(false);

            return base.CustomPrevScreen();
        }
    }

    /// <summary>
    /// True while the pre-start tab and arrow flow is shown; changeBehaviour clears it when
    /// switching to stage browsing.
    /// </summary>
    bool breadcrumbsActives = false;

    public bool InReplace;

    /// <summary>
    /// Rebuilds the whole screen from the selected competition each time it is shown. The order
    /// matters: old buttons and pages are destroyed before new ones are added, and the stage
    /// buttons must exist before the delayed centring and activation calls run.
    /// </summary>
    public override void TransitionIn() {
        competitionStateData = GameDataManager.Instance.CareerStateData.GetSelectedCompetition();

        // Reuses the serialized list when present; stale controllers from the previous visit are
        // dropped because their pages are destroyed below.
        RestDays = RestDays == null ? new List<RestDaysController>() : RestDays;
        RestDays.Clear();

        Enable();

        draggedPanel.DestroyContents();

        stageController = null;

        if (bottomButtonsList != null) {
            foreach (var b in bottomButtonsList) {
                // DestroyImmediate removes the old buttons at once, so the new buttons added in
                // this frame are not laid out next to them.
                DestroyImmediate(b.gameObject);
            }
        }

        bottomButtonsList = new List<StageButtonController>();

        objectivesController.setStateData(competitionStateData);

        bool activated = false;
        // True when the selected competition is not the season's current one; such a competition
        // is only previewed, so the next arrow, the tabs and automatic stage activation stay off.
        bool isNextCompetitionNotCurrentSeasonCompetition = !(competitionStateData.StaticData.CompetitionId == PlayerProfile.Instance.GetSeasonCurrentCompetitionId());

        accepted = competitionStateData.StaticData.AllowedRiders;
        setAccepteds(accepted);

        // The name is kept as it stands: activated is true when the competition has not started
        // yet, which selects the tabbed team-confirmation flow.
        activated = !competitionStateData.IsInProgress;

        teamController.ShowTeamSets();

        if (!activated) {
            TeamPageController.GoTo(1);
            EnergyFillController.Build(this);
        } else {
            teamController.blockListeners = false;

            TeamPageController.GoTo(0);
            if (rankingContainer != null) {
                rankingContainer.gameObject.SetActive(false);
            }

            breadcrumbsActives = true;
        }

        draggedPanel.DestroyContents();
        // stageController must be null here so that buildStageContent picks up the component of
        // the freshly added stage page.
        stageController = null;

        draggedPanel.Init();

        controllersContainer.gameObject.SetActive(false);

        bool locked = false;
        bool completed = false;

        // CurrentEtapeNumber is the 1-based number of the stage to play next. For example, with
        // CurrentEtapeNumber 3, indexes 0 and 1 are completed, index 2 is current and index 3 and
        // up are locked.
        for (int i = 0; i < competitionStateData.EtapesDataList.Count; i++) {
            locked = false;
            completed = false;
            bool restDayActive = false;

            if (i >= competitionStateData.CurrentEtapeNumber) {
                locked = true;
            } else if (i < (competitionStateData.CurrentEtapeNumber - 1)) {
                completed = true;
            } else { // if current
                if(competitionStateData.RestDayEnabled) {
                    restDayActive = true;
                }
            }

            // Only one stage-details page is created; other stages reuse it through
            // SwitchStageContent.
            if (i == 0) {
                GameObject content = draggedPanel.addDynamicContent(stageContentPrefab);
                buildStageContent(content, competitionStateData.EtapesDataList[i], locked, completed, competitionStateData.StaticData.Type, competitionStateData.StaticData.TypeRawValue, i + 1);
            }

            // Back type codes used here are 0 for completed, 1 for current and 3 for locked.
            int currentPrevState = 1;

            if (locked) {
                currentPrevState = 3;
            } else if (completed) {
                currentPrevState = 0;
            }

            var button = addButton(competitionStateData.EtapesDataList[i].StaticData.SubType);
            button.SetBackType(currentPrevState, -1, restDayActive);
            button.EtapeId = competitionStateData.EtapesDataList[i].StaticData.EtapeId;
            button.SetStageNumber(i + 1);

            // A rest-day button and page follow the stage they come after. The rest day counts as
            // reached only when that stage is the last finished one (EtapeNumber equals
            // CurrentEtapeNumber - 1), and it becomes usable only while RestDayEnabled is still
            // set.
            if (competitionStateData.IsRestDayAfterEtape(competitionStateData.EtapesDataList[i].StaticData.EtapeNumber)) {
                bool isCompleted = competitionStateData.EtapesDataList[i].StaticData.EtapeNumber == (competitionStateData.CurrentEtapeNumber - 1);
                addRestDay(isCompleted && competitionStateData.RestDayEnabled, i, competitionStateData.EtapesDataList[i].StaticData);
            }
        }

        draggedPanel.completeGo = completeGoTo;

        draggedPanel.Build();
        draggedPanel.Reset();

        draggedPanel.Fade(0f, 1f, 0.8f, 0.5f);
        draggedPanel.DeativeDrag();

        // Listeners are removed first because TransitionIn runs on every visit; without this each
        // visit would add another handler and one click would move several pages.
        nextButton.onClick.RemoveAllListeners();

        nextButton.onClick.AddListener(() => {
            SoundManager.Instance.PlaySound("MENU_SELECT", false);
            goToNext();
        });

        prevButton.onClick.RemoveAllListeners();

        prevButton.onClick.AddListener(() => {
            SoundManager.Instance.PlaySound("MENU_SELECT", false);
            goToPrev();
        });

        base.TransitionIn();

        // The next arrow starts visible only for the season's current competition; the prev arrow
        // appears once goToNext has moved off page 0.
        nextButton.gameObject.SetActive(!isNextCompetitionNotCurrentSeasonCompetition);
        prevButton.gameObject.SetActive(false);

        tabsContainer.SetActive(true);

        updateTabs();

        // Runs before the mode switch so the replacement panel already marks cyclists that are
        // swapped out or busy.
        replacementController.UpdateReplaceds(competitionStateData.GetReplacedCyclistsIds());
        replacementController.ShowCyclistsInBusy();

        if (!activated) {
            changeBehaviour();
        } else {
            tabsContainer.SetActive(!isNextCompetitionNotCurrentSeasonCompetition);

            foreach (TwoStatesButton tabButton in tabsList) {
                tabButton.gameObject.SetActive(true);
            }

            currentTeamController = teamController;
            replacementController.teamController = currentTeamController;
        }

        objectivesController.TutorialEnabled = false;

        updateAlloweds();

        int bestTeamLevel = GameDataManager.Instance.PlayerStateData.GetBestTeamBikeLevel();
        int bestTeamRating = GameDataManager.Instance.PlayerStateData.GetBestTeamLevel();

        int seasonNumber = PlayerProfile.Instance.GetSeasonNumber();

        // Recommended minimums scale with the season difficulty and round up. For example, a
        // rating of 41 with a multiplier of 1.1 gives 45.1, which becomes 46.
        int recommendedBikeMin = Mathf.CeilToInt(competitionStateData.StaticData.RecommendedBikeLevel * CareerStateData.GetSeasonDifficultyMultiplier());
        int recommendedRatingMin = Mathf.CeilToInt(competitionStateData.StaticData.RecommendedTeamRating * CareerStateData.GetSeasonDifficultyMultiplier());

        int valueBikeColorIndex = ObjectivesController.GetRecommentedValueColor(bestTeamLevel, recommendedBikeMin);
        int valueCyclistColorIndex = ObjectivesController.GetRecommentedValueColor(bestTeamRating, recommendedRatingMin);

        teamSelectionScreenRecommendedTeamLabel.color = ObjectivesController.GetRecommentedValueColor(valueCyclistColorIndex, recommendedLabelColors);
        teamSelectionScreenRecommendedTeamLabel.text = recommendedRatingMin.ToString();


        objectivesController.ShowBackButton(false);

        // Two seconds later updateListeners hides the team sets again for a competition already in
        // progress, undoing the ShowTeamSets call above.
        Invoke("updateListeners", 2f);

        if (!activated && !isNextCompetitionNotCurrentSeasonCompetition) {
            Coroutiner.CallMethodWithDelay(ActivateCurrentStage, 1f);
        }

        // One-shot flag set by ShowResultsIfNeeded before the screen opens; it is cleared at once
        // so later visits do not show the popup again.
        if (resultsToShow) {
            resultsToShow = false;

            Coroutiner.CallMethodWithDelay(delegate {
                var etageState = competitionStateData.GetLastPlayedStageData();
                // Prefers the stage recorded as last played in gameplay and falls back to
                // GetLastPlayedStageData when none matches. LastPlayedGameplayStage is then set to
                // -1 so the lookup does not repeat.
                var selectedEtage = competitionStateData.EtapesDataList.Find(e => e.StaticData.EtapeId == competitionStateData.LastPlayedGameplayStage);
                if(selectedEtage != null) {
                    etageState = selectedEtage;
                }
                ScreenManager.Instance.CareerResultsPopup.Setup(etageState);
                competitionStateData.LastPlayedGameplayStage = -1;
            }, 1.5f);

        }

        // A current-season competition that has not started skips the tabbed flow. The selected
        // team is registered with the competition and a leader is ensured, then the screen goes
        // straight to stage browsing.
        if (!competitionStateData.IsInProgress && (competitionStateData.StaticData.CompetitionId == PlayerProfile.Instance.GetSeasonCurrentCompetitionId())) {
            updateAlloweds();

            competitionStateData.InitializeWithTeam(GameDataManager.Instance.PlayerStateData.TeamDataList[teamController.currentTeamID], true);

            bool hasPreselectedLeader = competitionStateData.PlayerTeam.Cyclists != null && competitionStateData.PlayerTeam.Cyclists.Count > 0 ? competitionStateData.PlayerTeam.Cyclists.Find(c => c.IsPlayerSelectedLeader) != null : false;

            // During the mandatory tutorial every sprinter is made leader and every other cyclist
            // is cleared. Otherwise, the first cyclist becomes leader only when no leader was
            // already chosen.
            if (TutorialController.IsMandatoryTutorialInProgress()) {
                for (int i = 0; i < competitionStateData.PlayerTeam.Cyclists.Count; i++) {
                    competitionStateData.PlayerTeam.Cyclists[i].IsPlayerSelectedLeader = competitionStateData.PlayerTeam.Cyclists[i].StaticData.Type == CyclistType.SPRINTER;
                }
            } else if (!hasPreselectedLeader) {
                competitionStateData.PlayerTeam.Cyclists[0].IsPlayerSelectedLeader = true;
            }
            nextButton.gameObject.SetActive(false);

            changeBehaviour();
        }

        replacementController.gameObject.SetActive(false);

        if (TutorialController.IsMandatoryTutorialInProgress()) {
            controllersContainer.gameObject.SetActive(false);
        }

        // Delayed so the button layout has placed the new buttons before their local positions are
        // read.
        Coroutiner.CallMethodWithDelay(CenterStagesButtonsOnCurrentOne, 1f);

        if (replacementController != null && competitionStateData != null) {
            replacementController.UpdateReplaceds(competitionStateData.GetReplacedCyclistsIds());
        }

        if (RestDays != null) {
            foreach (var rd in RestDays) {
                rd.UpdatePoints();
            }
        }


        // Scrolls the bottom strip only when it holds more than nine buttons, rest-day buttons
        // included. It moves the container left by the current stage button's local x over 0.2 s,
        // so that button ends up at the container's origin.
        void CenterStagesButtonsOnCurrentOne() {
            const int buttonsToCenterAmount = 9;
            const float mvtAnimationDuration = 0.2f;
            if (bottomButtonsList.Count > buttonsToCenterAmount) {
                StageButtonController currentButton = bottomButtonsList.Find(b => b.EtapeId == competitionStateData.CurrentEtapeId);
                if (currentButton != null)
                    BottomButtonsContainer.transform.DOLocalMoveX(-currentButton.transform.localPosition.x, mvtAnimationDuration);
                }
            }
    }

    public override void TransitionOut(UIManager.IInteractiveElement _nextScreen, List<Action> callbacks = null) {
        prevButton.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);

        // Returns the team controller to its team-management state before the base transition
        // starts.
        teamController.ToTeamManagment(true);
        base.TransitionOut(_nextScreen, callbacks);
    }

    /// <summary>
    /// Tears down the pages and clears the cached stage controller so that the next TransitionIn
    /// starts from an empty panel.
    /// </summary>
    public override void endTransitionOut() {
        controllersContainer.gameObject.SetActive(false);
        draggedPanel.DestroyContents();

        stageController = null;

        draggedPanel.Reset();

        Disable();

        base.endTransitionOut();
    }


    //callback method for cyclist switch show
    public void toggleReplacement(TeamController _currentTeamController) {
        // Raised by whichever team controller changed, the main one or a rest day's. After
        // recording it, the method refreshes energy cards, replaced-cyclist ids and rest-day
        // points, then switches the screen between replacement and team layouts.
        currentTeamController = _currentTeamController;

        EnergyFillController.UpdateCards();

        if (replacementController != null && competitionStateData != null) {
            replacementController.UpdateReplaceds(competitionStateData.GetReplacedCyclistsIds());
        }

        foreach (var rd in RestDays) {
            rd.UpdatePoints();
            rd.ChangesMade();
        }

        if (currentTeamController.inReplace) {
            controllersContainer.gameObject.SetActive(false);
            toReplace();
            InReplace = true;
        } else {
            toTeam();
            InReplace = false;
        }

        // Run now and again after 0.55 s; the delayed pass marks cards once the swap animation has
        // had time to settle.
        Invoke("updateAlloweds", 0.55f);
        updateAlloweds();

        replacementController.teamController = currentTeamController;
        replacementController.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides all three league badges on both panels and clears the three replacement filters, then
    /// turns on one of each per allowed category. The filter indexes run in reverse: bronze sets
    /// filtersMarked[2] and gold sets filtersMarked[0]. ANY turns nothing on.
    /// </summary>
    public void setAccepteds(List<LeagueCategory> list) {
        teamSelectionScreenAcceptedLeagues[0].SetActive(false);
        bronze2.SetActive(false);

        teamSelectionScreenAcceptedLeagues[1].SetActive(false);
        silver2.SetActive(false);

        teamSelectionScreenAcceptedLeagues[2].SetActive(false);
        gold2.SetActive(false);

        replacementController.filtersMarked[0] = false;
        replacementController.filtersMarked[1] = false;
        replacementController.filtersMarked[2] = false;

        foreach (var accepted in list) {
            switch (accepted) {
                case LeagueCategory.ANY:
                    break;
                case LeagueCategory.BRONZE:
                    teamSelectionScreenAcceptedLeagues[0].SetActive(true);
                    bronze2.SetActive(true);
                    replacementController.filtersMarked[2] = true;
                    break;
                case LeagueCategory.SILVER:
                    teamSelectionScreenAcceptedLeagues[1].SetActive(true);
                    silver2.SetActive(true);
                    replacementController.filtersMarked[1] = true;
                    break;
                case LeagueCategory.GOLD:
                    teamSelectionScreenAcceptedLeagues[2].SetActive(true);
                    gold2.SetActive(true);
                    replacementController.filtersMarked[0] = true;
                    break;
            }
        }
    }

    public void OpenStaminaModal() {
        ScreenManager.Instance.NotEnoughStaminaModal.SetModalType();
        // The confirm callback is replaced with an empty action so a callback left from an earlier
        // use of the shared modal does not run.
        ScreenManager.Instance.NotEnoughStaminaModal.confirmCallback = () => {
        };

        ScreenManager.Instance.OpenInteractiveElement(ScreenManager.Instance.NotEnoughStaminaModal);
    }

    /// <summary>
    /// id is the 1-based stage number. An out-of-range id leaves stage null and etapeId -1, so
    /// SelectedEtapeId is not changed.
    /// </summary>
    public void toGame(int id) {
        GameDataManager.Instance.MultiplayerStateData.MultiplayerGameStarted = false;

        int stageId = id;

        var competition = GameDataManager.Instance.CareerStateData.GetSelectedCompetition();
        EtapeData stage = stageId >= 1 && stageId <= competition.EtapesDataList.Count ? competition.EtapesDataList[stageId - 1] : null;

        long etapeId = stage != null ? stage.StaticData.EtapeId : -1;

        if (etapeId > 0) {
            competition.SelectedEtapeId = etapeId;
        }

        // Time trials are simulated rather than played. The result is computed here and the menu
        // scene is reloaded to redirect to the stage screen, and no tour tickets are checked or
        // spent.
        if (stage != null && (stage.StaticData.Type == EtapeType.ETAPE_TIME_TRIAL || stage.StaticData.Type == EtapeType.ETAPE_TEAM_TIME_TRIAL)) {
            RankingsHelpers.SimulateTimeTrial(competition, stage, stage.StaticData.Type == EtapeType.ETAPE_TEAM_TIME_TRIAL);

            TDFScreenManager.SCREEN_TO_REDIRECT = TDFScreenManager.ScreenToRedirectType.STAGE;

            SceneRedirector.LoadScene("MainMenu", "menu-scene");
        } else {
            // Without stage data the cost is 0, so the ticket check passes and the code reaches
            // the error branch below.
            var staminaCost = stage != null && stage.StaticData != null ? stage.StaticData.StaminaCost : 0;

            if (GameDataManager.Instance.PlayerStateData.TourTickets < staminaCost) {
                OpenStaminaModal();
            } else {
                GameDataManager.Instance.PlayerStateData.ConsumeTourTicket(staminaCost, true);

                // The stage objective is reset before the gameplay scene loads so it starts from a
                // clean state.
                if (etapeId > 0) {
                    competition.GetCurrentStageObjective().Reset();

                    SceneRedirector.LoadScene("Gameplay", "gameplay-scene");

                    GameDataManager.Instance.CareerStateData.HandleWinRatioAnalytics(false);
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Career:Competition_" + competition.StaticData.NameLocalizationId + ":EtapeNumber_" + id);

                    GameDataManager.Instance.DailyTasksOfPlayer.HandleTask(DailyTaskType.PLAY_X_CAREER, 1);
                } else {
                    Debug.LogError("StagesScreen::toGame - wrong etape id - id: " + id + ", selectedCompetitionId: " + competition.StaticData.CompetitionId + ", competition etapes count: " + (competition.EtapesDataList != null ? competition.EtapesDataList.Count.ToString() : "NULL"));
                }
            }
        }
    }

    public void toReplace() {
        controllersContainer.gameObject.SetActive(false);

        tabsContainer.SetActive(false);

        prevButton.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// In the tabbed flow this restores the tabs and both arrows; in stage browsing it shows the
    /// bottom button strip instead.
    /// </summary>
    public void toTeam() {
        updateAlloweds();
        if (breadcrumbsActives) {
            tabsContainer.SetActive(true);

            prevButton.gameObject.SetActive(true);
            nextButton.gameObject.SetActive(true);
        } else {
            controllersContainer.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reads the selected competition again instead of using the cached field. Once a competition
    /// is in progress, listeners are blocked and the team sets are hidden.
    /// </summary>
    void updateListeners() {
        teamController.ShowTeamSets();

        var competitionStateData = GameDataManager.Instance.CareerStateData.GetSelectedCompetition();
        bool activated = !competitionStateData.IsInProgress;

        if (!activated) {
            teamController.blockListeners = true;
            teamController.HideTeamSets();
        }
    }

    /// <summary>
    /// Adds a rest-day button and its page. RestDayId is the rest day's position in GetRestDays()
    /// plus one, so it equals the page's offset after the stage-details page; the second rest day
    /// therefore maps to page 5. An etape missing from that list gives 0.
    /// </summary>
    void addRestDay(bool active, int id, EtapeStaticData etapeData) {
        StageButtonController stageButton = addButton(1);

        stageButton.SetBackType(0, 1, false);
        stageButton.RestDayEtapeNumber = etapeData.EtapeNumber;
        stageButton.RestDayId = competitionStateData.GetRestDays().IndexOf(etapeData.EtapeNumber) + 1;
        stageButton.SetRestDay();

        GameObject restDayContent = draggedPanel.addDynamicContent(PrefabRestDays);
        restDayContent.transform.localScale = new Vector3(1, 1, 1);

        var restDaysController = restDayContent.GetComponentInChildren<RestDaysController>();

        restDaysController.EtapeStaticData = etapeData;
        // The rest day's own team controller shares the main controller's replacement controller
        // and panel, so swaps made there use the same replacement UI.
        restDaysController.TeamController.replacmentController = teamController.replacmentController;
        restDaysController.TeamController.replacmentController = teamController.replacmentController;
        restDaysController.TeamController.replacePanel = teamController.replacePanel;

        // The shared replacement controller is pointed at this rest day's team controller, and its
        // callbacks are wired back to this screen like the main controller's in Build.
        replacementController.teamController = restDaysController.TeamController;
        replacementController.teamController.changeEnvironmentCallback = toggleReplacement;
        replacementController.teamController.changeTeamSetCallback = updateAlloweds;


        if (active) {
            // id is the loop index of the stage this rest day follows, so id + 1 is that stage's
            // number.
            restDaysController.SetAvaliableState(id + 1);
            restDaysController.UpdatePoints();

            restDaysController.ConfirmButton.onClick.AddListener(() => {
                SoundManager.Instance.PlaySound("MENU_SELECT", false);
                confirmRestDay(restDaysController);
            });
        } else {
            restDaysController.SetNotAvaliableState();
            restDaysController.DisableRestDays();
        }

        RestDays = RestDays == null ? new List<RestDaysController>() : RestDays;

        RestDays.Add(restDaysController);
    }

    /// <summary>
    /// Closes the rest day by turning off RestDayEnabled, then returns to stage details. The
    /// current stage is force-reloaded because its locked state depends on RestDayEnabled; it was
    /// shown locked while the rest day was pending and now opens.
    /// </summary>
    void confirmRestDay(RestDaysController restDaysController) {
        restDaysController.DisableRestDays();

        draggedPanel.GoTo(stageDetailsScreenIndexOnDraggedPanel, 0f, true, true);

        RefreshStageContent();

        GameDataManager.Instance.CareerStateData.GetSelectedCompetition().RestDayEnabled = false;
        SwitchStageContent(competitionStateData.CurrentEtapeId, true, -1, true);
    }

    /// <summary>
    /// Builds a rest-day style button: SetStandard receives the passed id and the back type starts
    /// as completed.
    /// </summary>
    StageButtonController addButton(int id) {
        var button = addButton();
        button.SetStandard(id);
        button.SetBackType(0, -1, false);
        return button;
    }

    StageButtonController addButton(EtapeSubType type = EtapeSubType.CLOBBERSTONE) {
        GameObject newStageButton = Instantiate(stageButtonsPrefab, new Vector3(), Quaternion.identity);
        newStageButton.transform.SetParent(controllersContainer.transform, false);

        StageButtonController stageButton = newStageButton.GetComponent<StageButtonController>();

        stageButton.Build(type);

        // Captured before the Add below, so it is this button's own index in bottomButtonsList.
        int buttonIndex = bottomButtonsList.Count;
        stageButton.button.onClick.AddListener(() => {
            SoundManager.Instance.PlaySound("MENU_SELECT", false);

            // screenChange is true when the panel is not already on stage details, so the content
            // swap can play as a page change.
            SwitchStageContent(bottomButtonsList[buttonIndex].EtapeId, draggedPanel.GetCurrentID() != stageDetailsScreenIndexOnDraggedPanel);

            RefreshStageContent();

            bottomButtonsList[buttonIndex].Active();
            // Stage buttons land on the stage-details page, and rest-day buttons on the page
            // offset by their RestDayId.
            draggedPanel.GoTo(stageDetailsScreenIndexOnDraggedPanel + bottomButtonsList[buttonIndex].RestDayId, 0f, true, true);
        });

        bottomButtonsList.Add(stageButton);

        return stageButton;
    }

    /// <summary>
    /// Registers the chosen team with the competition and advances one page. Reaching page 2 or
    /// beyond leaves the tabbed flow, and the tabs are refreshed after 0.5 s once the move has run.
    /// </summary>
    void confirmTeam() {
        competitionStateData.InitializeWithTeam(GameDataManager.Instance.PlayerStateData.TeamDataList[teamController.currentTeamID], true);

        int id = draggedPanel.GetCurrentID() + 1;

        draggedPanel.GoTo(id, 0f, true, true);

        if (id >= 2) {
            changeBehaviour();
        }

        Invoke("completeGoTo", 0.5f);
    }

    /// <summary>
    /// Walks the current team's cyclists and updates the card at the same index, so cardList must
    /// hold at least as many cards as there are cyclists. A busy card stays busy even when its
    /// league is allowed, because removeNotAllowedState runs only in the non-busy branch.
    /// </summary>
    void updateAlloweds() {
        if (currentTeamController != null && currentTeamController.cardList != null && currentTeamController.cardList.Length > 0) {
            List<CyclistData> cyclists = currentTeamController.GetCurrentCyclists();
            for (int i = 0; i < cyclists.Count; i++) {
                currentTeamController.cardList[i].updateState();

                if (!accepted.Contains(cyclists[i].StaticData.LeagueLevel)) {
                    currentTeamController.cardList[i].notAllowedState();
                }

                if (currentTeamController.cardList[i].cyclistModel.IsBusyWithTour()) {
                    currentTeamController.cardList[i].ShowBusy();
                    currentTeamController.isBusyMode = true;
                } else if (accepted.Contains(cyclists[i].StaticData.LeagueLevel)) {
                    currentTeamController.cardList[i].removeNotAllowedState();
                }
            }
        }

        // Filters on the replacement panel are reset to ALL after every check, which discards any
        // filtering the player applied there.
        replacementController.ResetCyclistData();

        replacementController.UpdateFilter(ShopFilteringType.ALL, false);
        replacementController.UpdateRarityFilter(ShopFilteringType.ALL);

    }

    #region Tabs managment
    void goToNext() {
        prevButton.gameObject.SetActive(true);

        int currentId = draggedPanel.GetCurrentID();
        int nextId = currentId + 1;

        if (nextId == 1) {
            updateAlloweds();
        }

        // Moving from the team page to page 2 requires confirmation. The team counts as invalid if
        // any cyclist is from a league that is not allowed or is busy with a tour, or if the
        // selected team slot is not below LastUnlockedTeamSlot(). An invalid team opens the modal
        // with no confirm callback.
        if (nextId == 2) {
            bool hasBusy = false;
            foreach (CyclistData cyclist in currentTeamController.GetCurrentCyclists()) {
                bool notAllowed = !accepted.Contains(cyclist.StaticData.LeagueLevel);

                hasBusy |= notAllowed;

                if (cyclist.IsBusyWithTour()) {
                    hasBusy = true;
                }
            }

            // Uses Unity's object truth test, which is false for a missing or destroyed
            // controller.
            if (teamController) {
                if (PlayerInventory.Instance.LastUnlockedTeamSlot() <= teamController.currentTeamID) {
                    hasBusy = true;
                }
            }
            

            if (hasBusy) {
                ScreenManager.Instance.ConfirmTeamModal.confirmCallback = null;
                ScreenManager.Instance.ConfirmTeamModal.setAccepteds(accepted);
                ScreenManager.Instance.ConfirmTeamModal.SetWrong();
            } else {
                ScreenManager.Instance.ConfirmTeamModal.confirmCallback = confirmTeam;
                ScreenManager.Instance.ConfirmTeamModal.SetCorrect();
            }

            screenManager.OpenInteractiveElement(ScreenManager.Instance.ConfirmTeamModal);
        } else {
            draggedPanel.GoTo(nextId, 0f, false, false);

            if (nextId >= 2) {
                nextButton.gameObject.SetActive(false);
                changeBehaviour();
            }
        }
    }

    /// <summary>
    /// Nothing moves when already on page 0; the prev arrow is hidden once page 0 is reached.
    /// </summary>
    void goToPrev() {
        int id = draggedPanel.GetCurrentID() - 1;

        if (id >= 0) {
            draggedPanel.GoTo(id, 0f, false, false);
        }

        if (id == 0) {
            prevButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches the screen to stage browsing. Rankings are built only after the first stage
    /// (CurrentEtapeNumber &gt; 1). Rest-day team controllers are built, the stage strip is shown,
    /// and the arrows and tabs are hidden. The screen then jumps to the current stage or the
    /// pending rest day.
    /// </summary>
    void changeBehaviour() {
        var competitionStateData = GameDataManager.Instance.CareerStateData.GetSelectedCompetition();

        bool hasToShowRankingsOnTeamScreen = competitionStateData.CurrentEtapeNumber > 1;

        if (hasToShowRankingsOnTeamScreen) {
            rankingController.Build(false);
        }

        teamController.ShowTeamSets();

        TeamPageController.GoTo(1);

        EnergyFillController.Build(this);

        foreach (var r in RestDays) {
            r.TeamController.Build();
        }

        controllersContainer.gameObject.SetActive(true);

        nextButton.gameObject.SetActive(false);
        prevButton.gameObject.SetActive(false);

        breadcrumbsActives = false;

        foreach (TwoStatesButton tabBtn in tabsList) {
            tabBtn.gameObject.SetActive(false);
        }

        ActivateCurrentStage();
    }

    /// <summary>
    /// With a pending rest day the screen opens that rest day's page. For example, with rest days
    /// after stages 4 and 9 and CurrentEtapeNumber 10, the index of 9 is 1, so page 3 + 1 + 1 = 5
    /// opens and the rest-day button is highlighted instead of a stage.
    /// </summary>
    void ActivateCurrentStage() {
        if (competitionStateData.RestDayEnabled) {
            int restDayIndex = competitionStateData.GetRestDays().IndexOf(competitionStateData.CurrentEtapeNumber - 1);
            draggedPanel.GoTo(stageDetailsScreenIndexOnDraggedPanel + restDayIndex + 1, 0, false, true);
        } else {
            draggedPanel.GoTo(stageDetailsScreenIndexOnDraggedPanel, 0, false, true);
        }

        SwitchStageContent(competitionStateData.CurrentEtapeId, false, competitionStateData.RestDayEnabled ? competitionStateData.CurrentEtapeNumber - 1 : -1);
    }

    /// <summary>
    /// Runs only while the panel is on a page that has a tab. Tabs before the current page are
    /// shown active, tabs after it inactive, and the current one inactive but enabled. For example,
    /// with three tabs on page 1, tab 0 is active, tab 1 is enabled and tab 2 is inactive.
    /// </summary>
    private void updateTabs() {
        int currentId = draggedPanel.GetCurrentID();

        if (currentId < tabsList.Count) {
            for (int i = 0; i < tabsList.Count; i++) {
                if (i < currentId) {
                    tabsList[i].ActiveTab();
                } else if (i > currentId) {
                    tabsList[i].InactiveTab();
                } else {
                    tabsList[i].InactiveTab();
                    tabsList[i].Enable();
                }
            }
        }
    }

    /// <summary>
    /// Assigned as the panel's completeGo callback in TransitionIn and also invoked by name after
    /// confirmTeam.
    /// </summary>
    private void completeGoTo() {
        int id = draggedPanel.GetCurrentID();

        updateTabs();
    }
    #endregion


    #region Objectives managment

    public void BackFromObjectives() {
        (ScreenManager.Instance as TDFScreenManager).CustomPrevScreen();
    }

    public void ShowObjectives() {
        draggedPanel.GoTo(0, 0f, true, true);
        objectivesController.ShowBackButton(true);
    }

    public void ShowTeamBeforeGameplay() {
        draggedPanel.GoTo(1, 0f, true, true);
    }

    public void ShowRankingsFromTeamScreen() {
        draggedPanel.GoTo(2, 0f, true, true);
    }
    #endregion


    #region Stage content management

    /// <summary>
    /// The stage controller is cached from the first content page and given a back-reference to
    /// this screen before the first stage is shown.
    /// </summary>
    void buildStageContent(GameObject content, EtapeData etapeModel, bool locked, bool completed, CompetitionType competitionType, int competitionRawType, int number) {
        if (stageController == null) {
            stageController = content.GetComponent<StageContainerController>();
            stageController.stageScreen = this;
        }

        SwitchStageContent(etapeModel, locked, completed, competitionType, competitionRawType, number);
    }

    /// <summary>
    /// Highlights the matching bottom button and redraws the shared stage page. When
    /// restDayAfterEtape is positive, the rest-day button for that stage is highlighted instead of
    /// the stage's own button. An unknown etapeId leaves every button deactivated and the content
    /// unchanged.
    /// </summary>
    void SwitchStageContent(long etapeId, bool screenChange = false, int restDayAfterEtape = -1, bool forceReload = false) {
        var etape = competitionStateData.EtapesDataList.Find(e => e.StaticData.EtapeId == etapeId);

        for (int i = 0; i < bottomButtonsList.Count; i++) {
            bottomButtonsList[i].Deactive();

            if (etape != null) {
                if (restDayAfterEtape > 0) {
                    if (bottomButtonsList[i].RestDayEtapeNumber == restDayAfterEtape) {
                        bottomButtonsList[i].Active();
                    }
                } else {
                    if (bottomButtonsList[i].EtapeId == etape.StaticData.EtapeId) {
                        bottomButtonsList[i].Active();
                    }
                }
            }
        }

        if (etape != null) {
            int index = competitionStateData.EtapesDataList.FindIndex(e => e.StaticData.EtapeId == etapeId);

            // A stage is locked if it is at or beyond the one to play next, or if a rest day is
            // pending. It counts as completed only below index CurrentEtapeNumber - 1, and the
            // stage number passed on is index + 1.
            SwitchStageContent(
                etape,
                index >= competitionStateData.CurrentEtapeNumber || competitionStateData.RestDayEnabled,
                index < competitionStateData.CurrentEtapeNumber && index < (competitionStateData.CurrentEtapeNumber - 1),
                competitionStateData.StaticData.Type,
                competitionStateData.StaticData.TypeRawValue,
                index + 1,
                screenChange,
                forceReload);
        }
    }

    /// <summary>
    /// The rebuild is skipped when the page already shows this etape, unless forceReload is set.
    /// All state changes run inside the replace animation's callback, so the old content stays
    /// visible until it is swapped out.
    /// </summary>
    void SwitchStageContent(EtapeData etapeModel, bool locked, bool completed, CompetitionType competitionType, int competitionRawType, int number, bool screenChange = false, bool forceReload = false) {
        if (stageController != null) {
            if (stageController.GetCurrentEtapeData() != etapeModel || forceReload) {
                stageController.PlayContentReplaceAnimation(() => {
                    stageController.setLock(locked);

                    if (completed) {
                        stageController.setComplete();
                    }

                    stageController.buildStage(number, etapeModel, competitionType, competitionRawType, completed, competitionStateData.GetStageObjective(number));
                    stageController.PrepareGatesData();
                }, screenChange);
            }
        }
    }

    public void RefreshStageContent() {
        if (stageController != null) {
            stageController.Refresh();
        }
    }
    #endregion



    /// <summary>
    /// Only sets a flag; the results popup is shown by the next TransitionIn.
    /// </summary>
    public void ShowResultsIfNeeded() {
        resultsToShow = true;
    }

    /// <summary>
    /// Page index of the stage-details page; each rest-day page follows at this index plus its
    /// RestDayId.
    /// </summary>
    static readonly int stageDetailsScreenIndexOnDraggedPanel = 3;
    bool resultsToShow = false;
}
