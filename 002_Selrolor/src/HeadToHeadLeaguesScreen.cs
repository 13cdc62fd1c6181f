/*
 * Drives the head-to-head leagues screen. It switches between five panels (play, league info,
 * group ranking, best ranking and rivals) through tab buttons, and fills them from league and
 * match data held by BelviniaManager. Update polls until both the leagues data and the
 * head-to-head data are initialized, then runs a refresh pass whenever one is pending. That pass
 * fills the header, gives each panel its data and the StartGame callback and, if the play panel
 * has no rival yet, asks the manager for one, which arrives at that panel. An active ONE_ON_ONE
 * tutorial controls which tab buttons are visible, and it advances only when the matching tab is
 * opened. Starting a match spends tickets, sets the multiplayer flags and loads the gameplay
 * scene; the head-to-head flag set there makes OnEnable open the group ranking when the screen
 * comes back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameAnalyticsSDK;
using Selrolor.Belvinia.Entities;
using TdF.Player;
using TdF.Localization;
using FenvaLin.ResourcesManagement.Loading;
using Tutorial;

public class HeadToHeadLeaguesScreen : AbstractScreen
{
	/// <summary>
	/// Picks which panel FocusOnScreen shows; each value maps to exactly one panel and one tab
	/// button.
	/// </summary>
	public enum HeadToHeadScreenType
	{
		PLAY,
		LEAGUES_INFO,
		LEAGUE_GROUP_RANKING,
		LEAGUES_BEST_RANKING,
		RIVALS
	}

	[SerializeField] private HeadToHeadLeaguesScreenPlay headToHeadLeaguesScreenPlay;
	[SerializeField] private LeaguesScreenLeaguesInfo leaguesScreenLeaguesInfo;
	[SerializeField] private LeaguesScreenGroupRanking leaguesScreenGroupRanking;
	[SerializeField] private LeaguesScreenGlobalsRanking leaguesScreenGlobalsRanking;
	[SerializeField] private HeadToHeadLeaguesScreenRivals headToHeadLeaguesScreenRivals;

	[SerializeField] private Button headToHeadLeaguesScreenPlayButton;
	[SerializeField] private Button leaguesScreenLeaguesInfoButton;
	[SerializeField] private Button leaguesScreenGroupRankingButton;
	[SerializeField] private Button leaguesScreenGlobalsRankingButton;
	[SerializeField] private Button headToHeadLeaguesScreenRivalsButton;

	[SerializeField] private TextMeshProUGUI selectedTeamNumberLabel;
	[SerializeField] private TextMeshProUGUI selectedTeamValueLabel;
	[SerializeField] private List<Image> selectedTeamCyclistsLeagueImages;
	[SerializeField] private List<Sprite> miniCardSprites;

	[SerializeField] private TextMeshProUGUI leagueNameLabel;
	[SerializeField] private TextMeshProUGUI fansCountLabel;
	[SerializeField] private Image leagueBadgeImage;
	[SerializeField] private TextMeshProUGUI rivalsNotificationCountLabel;
	[SerializeField] private Image loadingIndicator;
	[SerializeField] private TutorialTextBox tutorialTextBox;

	/// <summary>
	/// Leaderboard stored by the last refresh pass; LeagueSeasonChanged compares it with the
	/// manager's current one to detect a new season.
	/// </summary>
	private LeagueLeaderboard currentLeagueSeasonLeaderboard;
	private TutorialData currentTutorialData = null;

	/// <summary>
	/// Pending-refresh flag. It starts true so the first Update with initialized data fills the
	/// screen. Refresh only sets it, so several requests in one frame cost a single pass.
	/// </summary>
	private bool toRefresh = true;
	private int previouslySelectedTeamId = -1;

	/// <summary>
	/// Tutorial step last applied to the tab buttons; when the tutorial's step differs from it,
	/// Update re-gates the buttons without rebuilding the tutorial text.
	/// </summary>
	private int currentTutorialStep = -1;

	#region LifeCycle
	void Awake()
	{
	}

	/// <summary>
	/// Runs each time the screen object is enabled. OnLaunchStage sets the head-to-head flag before
	/// loading gameplay, so seeing it here means a match has just ended. The flag is cleared so
	/// that later enables open on the play tab, and the group ranking is shown instead.
	/// </summary>
	void OnEnable()
	{
		SetSelectedTeam();
		if (Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode)
		{
			Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode = false;
			FocusOnScreen(HeadToHeadScreenType.LEAGUE_GROUP_RANKING);
		}
		else
		{
			FocusOnScreen(HeadToHeadScreenType.PLAY);
		}
	}

	void Start()
	{
		// Starts with no current rival; StartGame sets one before each launch.
		Singleton<BelviniaManager>.Instance.SetCurrentHeadToHeadRival(null);
		Setup();
		((TDFScreenManager)ScreenManager.Instance).topUI.RefreshClanGoal();
	}

	// Update is called once per frame
	void Update()
	{
		Singleton<BelviniaManager>.Instance.SetupHeadToHeadResultPopupIfNeeded();
		// No panel is filled until both the leagues data and the head-to-head data report ready.
		bool dataLoaded = Singleton<BelviniaManager>.Instance.AllLeaguesDataInitialized() && Singleton<BelviniaManager>.Instance.AllHeadToHeadDataInitialized();
		if (toRefresh && dataLoaded)
		{
			// The flag is cleared before RefreshInternal runs, so a Refresh requested later
			// schedules another pass for a following frame.
			toRefresh = false;
			RefreshInternal();
		}

		// Runs once per step change: the stored step catches up, so later frames skip this until
		// the tutorial moves again.
		if (currentTutorialData != null && !currentTutorialData.IsFinished() && currentTutorialStep != currentTutorialData.CurrentStep)
		{
			currentTutorialStep = currentTutorialData.CurrentStep;
			RefreshTutorialState(false);
		}

		// Keeps a pass pending while data is missing.
		if (!dataLoaded)
		{
			Refresh();
		}

		// A different leaderboard or a changed expiry schedules a pass; that pass stores the new
		// leaderboard, so this check turns false again.
		if (LeagueSeasonChanged())
		{
			Refresh();
		}

		Singleton<BelviniaManager>.Instance.CheckLeagueSeasonEnd();

		// The spinner's parent is visible only while data loads. It turns at 200 degrees per
		// second of unscaled time, so it keeps turning even when the time scale is zero.
		loadingIndicator.transform.parent.gameObject.SetActive(!dataLoaded);
		if (dataLoaded == false)
		{
			loadingIndicator.transform.localEulerAngles += new Vector3(0, 0, Time.unscaledDeltaTime * 200);
		}
	}
	#endregion

	#region Screen Transitions
	/// <summary>
	/// Loads the ONE_ON_ONE tutorial. A finished tutorial is treated as absent, which makes every
	/// tab visible and skips all tutorial branches. The controller receives the tutorial before
	/// base.TransitionIn runs.
	/// </summary>
	public override void TransitionIn()
	{
		this.Enable();

		GameAnalytics.NewDesignEvent("OneOnOne:Enter");
		
		currentTutorialData = Singleton<GameDataManager>.Instance.TutorialState.GetTutorialOfType(TutorialType.ONE_ON_ONE);
		if (currentTutorialData != null && currentTutorialData.IsFinished())
		{
			currentTutorialData = null;
		}
		Singleton<TutorialController>.Instance.SetCurrentTutorial(currentTutorialData);
		base.TransitionIn();
	}

	public override void TransitionOut(UIManager.IInteractiveElement _nextScreen, List<System.Action> callbacks = null)
	{
		// The tutorial is cleared from the controller both when the exit transition starts and
		// when it ends.
		Singleton<TutorialController>.Instance.SetCurrentTutorial(null);

		base.TransitionOut(_nextScreen, callbacks);
	}

	public override void Build()
	{
		base.Build();
	}

	public override void endTransitionOut()
	{
		this.Disable();
		Singleton<TutorialController>.Instance.SetCurrentTutorial(null);
		base.endTransitionOut();
	}
	#endregion

	#region Implementation
	/// <summary>
	/// Callback handed to the play and rivals panels: it records the chosen rival so OnLaunchStage
	/// can report it to the manager, then launches.
	/// </summary>
	public void StartGame(HeadToHeadRivalData rival)
	{
		Singleton<BelviniaManager>.Instance.SetCurrentHeadToHeadRival(rival);
		OnLaunchStage();
	}

	public void OnLaunchStage()
	{
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
		
		// The launch needs at least GameplayPlaypassCost tickets. With 3 tickets and a cost of 1
		// the match starts and 2 tickets remain after ConsumeTourTicket; with 0 tickets the
		// not-enough-stamina modal opens and no state changes.
		if(Singleton<GameDataManager>.Instance.PlayerStateData.TourTickets >= Singleton<GameDataManager>.Instance.HeadToHeadStaticData.GameplayPlaypassCost)
		{
			// Every other event-mode flag is cleared so that only the head-to-head flag is set;
			// OnEnable reads that flag when the screen returns.
			Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingHeadToHeadMode = true;
			Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingDailyChallengeMode = false;
			Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingPackEvent = false;
			Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingBikePartsEvent = false;
			Singleton<GameDataManager>.Instance.MultiplayerStateData.IsPlayingCompetitionEvent = false;
			Singleton<GameDataManager>.Instance.MultiplayerStateData.MultiplayerGameStarted = true;

			Singleton<GameDataManager>.Instance.MultiplayerStateData.StartMultiplayerWithCorrectTeam(Singleton<GameDataManager>.Instance.MultiplayerStateData.SelectedTeamNumber, true, false);
			Singleton<GameDataManager>.Instance.PlayerStateData.ConsumeTourTicket(Singleton<GameDataManager>.Instance.HeadToHeadStaticData.GameplayPlaypassCost, false);

			// Reports the rival stored by StartGame; this is null if OnLaunchStage is reached
			// without StartGame after Start cleared the rival.
			Singleton<BelviniaManager>.Instance.PlayRivalStarted(Singleton<BelviniaManager>.Instance.GetCurrentHeadToHeadRival());

			// The save comes after the flags above are set and before the scene load, so the saved
			// state includes them.
			Singleton<GameDataManager>.Instance.MultiplayerStateData.Save(true);

			GameAnalytics.NewDesignEvent("OneOnOne:Play");

			SceneRedirector.LoadScene("Gameplay", "gameplay-scene");
		}
		else
		{
			ScreenManager.Instance.NotEnoughStaminaModal.SetModalType();
			// Confirming the modal runs no extra code from this screen.
			ScreenManager.Instance.NotEnoughStaminaModal.confirmCallback = () => {};
			ScreenManager.Instance.OpenInteractiveElement(ScreenManager.Instance.NotEnoughStaminaModal);
		}
	}


	/// <summary>
	/// Re-applies the stored team number so the team data matches the current selection each time
	/// the screen is enabled or set up.
	/// </summary>
	public void SetSelectedTeam()
	{
		// Setting selected team in MultiplayerStateData
		Singleton<GameDataManager>.Instance.MultiplayerStateData.SetSelectedTeam(
			Singleton<GameDataManager>.Instance.MultiplayerStateData.SelectedTeamNumber);
	}

    /// <summary>
    /// Called from Start. It gates the tutorial buttons and text, syncs the team, then marks a
    /// refresh as pending; the panels are filled later, by Update.
    /// </summary>
    public void Setup()
	{
		RefreshTutorialState();

		// Refreshing team parts according to selected team
		SetSelectedTeam();

		Refresh();
	}


	/// <summary>
	/// Only marks a pass as pending; Update runs RefreshInternal once the data is initialized.
	/// </summary>
	public void Refresh()
	{
		toRefresh = true;
	}

	/// <summary>
	/// Each tab button appears once the tutorial reaches its step, or at any time when there is no
	/// tutorial. At step 7, for example, Play (any step above -1) and Group Ranking (7 and up)
	/// show, while League Info (10 and up), Rivals (11 and up) and Best Ranking (12 and up) stay
	/// hidden.
	/// </summary>
	private void RefreshTutorialState(bool refreshAlsoTutorialText = true)
	{
		if (refreshAlsoTutorialText)
		{
			tutorialTextBox.Setup(currentTutorialData);
		}

		headToHeadLeaguesScreenPlayButton.gameObject.SetActive(currentTutorialData == null || currentTutorialData.CurrentStep > -1);
		leaguesScreenLeaguesInfoButton.gameObject.SetActive(currentTutorialData == null || currentTutorialData.CurrentStep >= 10);
		leaguesScreenGroupRankingButton.gameObject.SetActive(currentTutorialData == null || currentTutorialData.CurrentStep >= 7);
		leaguesScreenGlobalsRankingButton.gameObject.SetActive(currentTutorialData == null || currentTutorialData.CurrentStep >= 12);
		headToHeadLeaguesScreenRivalsButton.gameObject.SetActive(currentTutorialData == null || currentTutorialData.CurrentStep >= 11);
	}
	
	/// <summary>
	/// Fills the header and every panel from manager data. The play panel is refreshed before
	/// IsRivalSelected is checked. A new rival is requested only when none is selected and the
	/// manager does not block new rivals, and the answer reaches the panel through OpponentChosen.
	/// </summary>
	private void RefreshInternal()
	{
		RefreshTutorialState();

		//fill fields
		currentLeagueSeasonLeaderboard = Singleton<BelviniaManager>.Instance.GetMainLeagueLeaderboard();
		League playerLeague = Singleton<BelviniaManager>.Instance.GetPlayerLeague();
		var fansCount = Singleton<PlayerProfile>.Instance.GetLeagueScore();
		fansCountLabel.text = fansCount.ToString() + " " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_FANS");
		// With no league, the name shows "-" and the "Trainee" badge key is loaded.
		if(playerLeague != null)
		{
			leagueNameLabel.text = BelviniaLeaguesManager.GetLeagueLocalizedName(playerLeague.Name);
			
			SpriteLoader.LoadSprite(leagueBadgeImage, "leagues-badges-gfx", playerLeague.Name, false, false);
		}
		else
		{
			leagueNameLabel.text = "-";
			SpriteLoader.LoadSprite(leagueBadgeImage, "leagues-badges-gfx", "Trainee", false, false);
		}

		int headToHeadMatchesAwaiting = Singleton<BelviniaManager>.Instance.GetHeadToHeadMatchesAwaiting();
		// The notification badge's parent is hidden when no matches are awaiting, but the count
		// text is set either way.
		rivalsNotificationCountLabel.transform.parent.gameObject.SetActive(headToHeadMatchesAwaiting > 0);
		rivalsNotificationCountLabel.text = headToHeadMatchesAwaiting.ToString();

		headToHeadLeaguesScreenPlay.Refresh(StartGame, currentTutorialData);
		leaguesScreenLeaguesInfo.Refresh(playerLeague, fansCount);
		leaguesScreenGroupRanking.Refresh(Singleton<BelviniaManager>.Instance.GetPlayerLeagueGroupScores(), playerLeague);
		leaguesScreenGlobalsRanking.Refresh(Singleton<BelviniaManager>.Instance.GetBestLeaguePlayersScores());
		headToHeadLeaguesScreenRivals.Refresh(StartGame);
		
		if (!headToHeadLeaguesScreenPlay.IsRivalSelected())
		{
			if (!Singleton<BelviniaManager>.Instance.ShouldBlockNewHeadToHeadRivals())
			{
				// Falls back to the first LeagueInfoList entry, so that list must not be empty.
				string leagueInternalName = Singleton<GameDataManager>.Instance.LeagueInfoList[0].Name;
				if (playerLeague != null)
				{
					leagueInternalName = playerLeague.Name;
				}

				// Any active tutorial keeps the rival in the player's league, and steps up to 6
				// also ask for an easy rival; with no tutorial, neither is forced.
				bool forceSameLeague = currentTutorialData != null;
				bool forceEasy = currentTutorialData != null && currentTutorialData.CurrentStep <= 6;

				Singleton<BelviniaManager>.Instance.SelectNewRival(headToHeadLeaguesScreenPlay.OpponentChosen, leagueInternalName, forceSameLeague, forceEasy);
			}
		}
	}

	/// <summary>
	/// Reports a change only when the data is initialized, a leaderboard was stored and the manager
	/// has one. In that case a different leaderboard, or the same one with a different Expires,
	/// counts as a change. Before the first pass the stored value is null, so this returns false.
	/// </summary>
	private bool LeagueSeasonChanged()
	{
		if (Singleton<BelviniaManager>.Instance.AllLeaguesDataInitialized() &&
			currentLeagueSeasonLeaderboard != null &&
			Singleton<BelviniaManager>.Instance.GetMainLeagueLeaderboard() != null)
		{
			if (!currentLeagueSeasonLeaderboard.Equals(Singleton<BelviniaManager>.Instance.GetMainLeagueLeaderboard()))
			{
				return true;
			}
			else if(!currentLeagueSeasonLeaderboard.Expires.Equals(Singleton<BelviniaManager>.Instance.GetMainLeagueLeaderboard().Expires))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Advances the tutorial only when the opened tab matches the waiting step: step 8 needs Play,
	/// 10 needs League Info, 11 needs Rivals and 12 needs Best Ranking. Opening Group Ranking never
	/// advances it. For example, at step 10, opening League Info moves the tutorial to step 11 and
	/// rebuilds the text box.
	/// </summary>
	public void FocusOnScreen(HeadToHeadScreenType screenToShow)
	{
		if (currentTutorialData != null)
		{
			if (screenToShow == HeadToHeadScreenType.PLAY)
			{
				if (currentTutorialData.CurrentStep == 8)
				{
					currentTutorialData.NextStep();
					tutorialTextBox.Setup(currentTutorialData);
				}
			}
			else if (screenToShow == HeadToHeadScreenType.LEAGUES_INFO)
			{
				if (currentTutorialData.CurrentStep == 10)
				{
					currentTutorialData.NextStep();
					tutorialTextBox.Setup(currentTutorialData);
				}
			}
			else if (screenToShow == HeadToHeadScreenType.RIVALS)
			{
				if (currentTutorialData.CurrentStep == 11)
				{
					currentTutorialData.NextStep();
					tutorialTextBox.Setup(currentTutorialData);
				}
			}
			else if (screenToShow == HeadToHeadScreenType.LEAGUES_BEST_RANKING)
			{
				if (currentTutorialData.CurrentStep == 12)
				{
					currentTutorialData.NextStep();
					tutorialTextBox.Setup(currentTutorialData);
				}
			}
		}

		// Exactly one panel ends up active. Each tab button is non-interactable while its own
		// panel is shown, which depends on activeSelf being read after the SetActive calls above.
		headToHeadLeaguesScreenPlay.gameObject.SetActive(screenToShow == HeadToHeadScreenType.PLAY);
		leaguesScreenLeaguesInfo.gameObject.SetActive(screenToShow == HeadToHeadScreenType.LEAGUES_INFO);
		leaguesScreenGroupRanking.gameObject.SetActive(screenToShow == HeadToHeadScreenType.LEAGUE_GROUP_RANKING);
		leaguesScreenGlobalsRanking.gameObject.SetActive(screenToShow == HeadToHeadScreenType.LEAGUES_BEST_RANKING);
		headToHeadLeaguesScreenRivals.gameObject.SetActive(screenToShow == HeadToHeadScreenType.RIVALS);
		headToHeadLeaguesScreenPlayButton.interactable = !headToHeadLeaguesScreenPlay.gameObject.activeSelf;
		leaguesScreenLeaguesInfoButton.interactable = !leaguesScreenLeaguesInfo.gameObject.activeSelf;
		leaguesScreenGroupRankingButton.interactable = !leaguesScreenGroupRanking.gameObject.activeSelf;
		leaguesScreenGlobalsRankingButton.interactable = !leaguesScreenGlobalsRanking.gameObject.activeSelf;
		headToHeadLeaguesScreenRivalsButton.interactable = !headToHeadLeaguesScreenRivals.gameObject.activeSelf;
	}

	public void PlayButtonTapped()
	{
		FocusOnScreen(HeadToHeadScreenType.PLAY);
	}

	public void LeaguesButtonTapped()
	{
		FocusOnScreen(HeadToHeadScreenType.LEAGUES_INFO);
	}

	public void GroupButtonTapped()
	{
		FocusOnScreen(HeadToHeadScreenType.LEAGUE_GROUP_RANKING);
	}

	public void BestButtonTapped()
	{
		FocusOnScreen(HeadToHeadScreenType.LEAGUES_BEST_RANKING);
	}

	public void RivalsButtonTapped()
	{
		FocusOnScreen(HeadToHeadScreenType.RIVALS);
	}

	/// <summary>
	/// Turns a loaded texture into the image's sprite; a null or non-Texture2D texture leaves the
	/// image unchanged. It is static so the play panel's picture callback can use it.
	/// </summary>
	public static void FacebookAvatarLoaded(Texture texture, Image image)
	{
		if ((texture != null) && (texture is Texture2D))
		{
			Texture2D tex = texture as Texture2D;
			image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(tex.width, tex.height));
		}
	}

	/// <summary>
	/// Builds "team label: rating, bike label: level" from localized strings, then adds a second
	/// line with the league name and fan count unless onlyTeamAndBike is set. For example, rating
	/// 45 and bike 12 give "&lt;team&gt;: 45, &lt;bike&gt;: 12".
	/// </summary>
	public static void SetParamsText(TextMeshProUGUI label, int teamRating, int bikeLevel, string leagueInternalName, int fansNumber, bool onlyTeamAndBike = false)
	{
		label.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_RANKINGS_TEAM") + ": " + teamRating + ", " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_BIKE") + ": " + bikeLevel;

		if (!onlyTeamAndBike)
		{
			label.text += "\n" + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_LEAGUE") + ": " + BelviniaLeaguesManager.GetLeagueLocalizedName(leagueInternalName) + ", " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_FANS") + ": " + fansNumber;
		}
	}

	/// <summary>
	/// Uses the player's league name, or the first LeagueInfoList entry when the player has no
	/// league, and finds static data by exact internal name. With no match it logs an error and
	/// returns null, so callers must check the result.
	/// </summary>
	public static BelviniaLeagueStaticData GetPlayerLeagueStaticData()
	{
		string leagueInternalName = Singleton<GameDataManager>.Instance.LeagueInfoList[0].Name;
		League playerLeague = Singleton<BelviniaManager>.Instance.GetPlayerLeague();

		if (playerLeague != null)
		{
			leagueInternalName = playerLeague.Name;
		}

		BelviniaLeagueStaticData leagueStaticData = Singleton<GameDataManager>.Instance.LeagueStaticDataList.Find(l => l.LeagueInternalName.Equals(leagueInternalName));
		if (leagueStaticData != null)
		{
			return leagueStaticData;
		}
		else
		{
			Debug.LogError("HeadToHeadLeaguesScreen::GetPlayerLeagueStaticData - error - not found LeagueStaticData with name: " + leagueInternalName);
            return null;
		}
	}
	#endregion
}
