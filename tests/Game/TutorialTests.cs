using System;
using System.IO;
using System.Linq;
using TdF.Player;
using TdF.ResourcesManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Selrolor.Tests.Game
{
	/// The server stand-in with data/ itself: new players start the mandatory tutorial.
	public class NewPlayerServer : ServerFixture
	{
		public NewPlayerServer() : base(Path.Combine(RepositoryRoot, "data"))
		{
		}
	}

	/// Jobs G3 and M20: the tutorials as a new player meets them from the first start, and the rules of their steps.
	public class TutorialTests : IClassFixture<NewPlayerServer>
	{
		public TutorialTests(NewPlayerServer server)
		{
			server.Reset();
			NewProcess();
			Application.persistentDataPath = Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "files");
		}

		private static void NewProcess()
		{
			BootTests.NewProcess();
		}

		private static int Step
		{
			get { return Singleton<PlayerProfile>.Instance.GetTutorialStep(); }
		}

		private static void Until(Func<bool> done)
		{
			Assert.True(Engine.RunUntil(() =>
			{
				System.Threading.Thread.Sleep(0);
				return done();
			}, 20000), "waited in vain");
		}

		private static bool Shows(string root, string path)
		{
			GameObject go = GameObject.Find(root);
			Transform t = go != null ? go.transform.Find(path) : null;
			return t != null && t.gameObject.activeInHierarchy;
		}

		private static void Tap(string root, string path)
		{
			Until(() => Shows(root, path));
			GameObject.Find(root).transform.Find(path).GetComponent<Button>().onClick.Invoke();
			Engine.RunFrames(2);
		}

		/// The first start as a new player: the boot, then the scene the tutorial's first step says.
		private static void Start()
		{
			SceneManager.LoadScene("StartScene");
			Until(() => GameplayController.Instance != null && GameplayController.Instance.Started);
		}

		/// The menu opened at a step of the tutorial.
		private static void MenuAt(GlobalTutorialStep step)
		{
			Singleton<PlayerProfile>.Instance.SetTutorialStep((int)step);
			SceneRedirector.LoadScene("MainMenu", "menu-scene");
			Engine.RunFrames(10);
		}

		private static T Find<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		private const string Second = "Tutorial/SecondOutgameTutorialScenario/Part";
		private const string Fifth = "Tutorial/FifthOutgameTutorialScenario/Part";
		private const string Lesson1 = "TutorialUI/Lesson1/Step";
		private const string Actions = "Actions/ActionSelection/";

		[Fact]
		public void G3_TheFirstLessonFromItsFirstStepToTheNextTutorialStep()
		{
			Start();
			Assert.True(GameplayController.Instance.IsTutorial);
			Assert.IsType<GameplayControllerHandlerTutorial>(GameplayController.Instance.Adaptee);
			Assert.Equal("Welcome to your first race! Your riders are at the back, and your leader is about to launch a train.", GameObject.Find("Gameplay").transform.Find(Lesson1 + "1/textLabel").GetComponent<Text>().text);
			Tap("Gameplay", Lesson1 + "1/NextButton");
			Tap("Gameplay", Lesson1 + "2/NextButton");
			Until(() => Shows("Gameplay", Lesson1 + "4"));
			Tap("Gameplay", Lesson1 + "4/NextButton");

			// The race stands still while the step offers its one action; taking it is the step's tap.
			Until(() => Shows("Gameplay", Lesson1 + "5"));
			Assert.Equal(0f, GameplayController.Instance.GetFastForwardingSpeed());
			Assert.Equal(new[] { "escapeButton" }, GameObject.Find("GameplayUI").transform.Find("Actions/ActionSelection").GetComponentsInChildren<Button>().Select(b => b.name).ToArray());
			Tap("GameplayUI", Actions + "escapeButton");
			Until(() => Shows("Gameplay", Lesson1 + "8"));
			Tap("GameplayUI", Actions + "sprintButton");
			Until(() => Shows("Gameplay", Lesson1 + "10"));
			Assert.True(GameplayController.Instance.PlayerCyclists.Exists(c => c.Finished));
			Assert.Equal((int)GlobalTutorialStep.INGAME_I, Step);

			Tap("Gameplay", Lesson1 + "10/NextButton");
			Until(() => Shows("MainMenu", "Tutorial/FirstOutgameTutorialScenario/Part1"));
			Assert.Equal((int)GlobalTutorialStep.OUTGAME_I, Step);
			Engine.RunFrames(30);

			// Started again on the same server and device: the tutorial goes on from the saved step.
			NewProcess();
			SceneManager.LoadScene("StartScene");
			Until(() => Shows("MainMenu", "Tutorial/FirstOutgameTutorialScenario/Part1"));
			Assert.Equal((int)GlobalTutorialStep.OUTGAME_I, Step);
			Assert.True(((TDFScreenManager)ScreenManager.Instance).TeamWidget.IsOpened);
		}

		[Fact]
		public void AStepWithoutScenarioGoesOnToTheNextLessonAndTheEndOpensTheHub()
		{
			Start();
			MenuAt(GlobalTutorialStep.OUTGAME_I);
			Transform hub = Find<MainScreen>().transform;
			Assert.True(hub.Find("WheelOfFortuneTile/Locked").gameObject.activeSelf);
			Assert.True(hub.Find("DailyRewardsButton/Locked").gameObject.activeSelf);

			MenuAt(GlobalTutorialStep.OUTGAME_III);
			Until(() => GameplayController.Instance != null && GameplayController.Instance.Started);
			Assert.Equal((int)GlobalTutorialStep.INGAME_IV, Step);
			Assert.True(Shows("Gameplay", "TutorialUI/Lesson4/Step1"));
			Assert.Equal(EtapeType.ETAPE_TUTORIAL, GameplayController.Instance.Map.EtapeData.StaticData.Type);

			MenuAt(GlobalTutorialStep.FINISHED);
			Until(() => Find<MainScreen>() != null && Find<MainScreen>().gameObject.activeInHierarchy);
			Engine.RunFrames(60);
			Assert.False(TutorialController.IsMandatoryTutorialInProgress());
			hub = Find<MainScreen>().transform;
			Assert.False(hub.Find("WheelOfFortuneTile/Locked").gameObject.activeSelf);
			Assert.False(hub.Find("DailyRewardsButton/Locked").gameObject.activeSelf);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<AbstractOutgameTutorialScenario>());
		}
	
		[Fact]
		public void M20_TheSecondScenarioTakesASprinterFromTheShopIntoTheTeamThenToTheNextLesson()
		{
			Start();
			MenuAt(GlobalTutorialStep.OUTGAME_II);
			TDFScreenManager screens = (TDFScreenManager)ScreenManager.Instance;
			Tap("MainMenu", Second + "1/NextButton");
			Assert.Same(screens.StageScreen, screens.currentScreen);
			Assert.Equal(RaceTests.FirstStage, Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().CurrentEtapeId);
			Tap("MainMenu", Second + "2/GoToStoreButton");
			Until(() => Shows("MainMenu", Second + "3"));
			Assert.Same(screens.ShopScreen, screens.currentScreen);

			Find<PacksController>().GetComponentsInChildren<Button>().First(b => b.name == "Pack_Small").onClick.Invoke();
			Until(() => Shows("MainMenu", Second + "4"));
			int riders = Singleton<PlayerInventory>.Instance.GetOwnedCyclists().Count;
			int coins = Singleton<PlayerInventory>.Instance.SoftCurrencyAmount;
			Tap("MainMenu", Second + "4/GetNeededCyclistButton");
			Until(() => Shows("MainMenu", Second + "5"));
			Assert.Equal((int)GlobalTutorialStep.INGAME_III, Step);
			Assert.True(Singleton<PlayerInventory>.Instance.SoftCurrencyAmount > coins, "the pack is given");
			Assert.Equal(riders + 1, Singleton<PlayerInventory>.Instance.GetOwnedCyclists().Count);
			foreach (ShopPackRewardCardView card in Find<PackOpenModalController>().RewardCards.Where(c => c.gameObject.activeSelf))
				card.transform.Find("backButton").GetComponent<Button>().onClick.Invoke();
			Tap("MainMenu", "PackOpenModal/confirmButton");

			Until(() => Shows("MainMenu", Second + "6"));
			Engine.RunFrames(2);
			Assert.True(screens.TeamWidget.IsOpened);
			CyclistData replaced = Singleton<GameDataManager>.Instance.PlayerStateData.TeamDataList[0].Cyclists[0];
			Find<TeamWidget>().GetComponentsInChildren<CyclistCardView>()[0].actionButton.onClick.Invoke();
			Until(() => Shows("MainMenu", Second + "7"));
			Assert.True(screens.TeamWidget.InReplace);
			CyclistData sprinter = Find<ReplacementController>().GetComponentsInChildren<CyclistCardView>().Select(c => c.cyclistModel).Single(c => c != null && c.StaticData.LeagueLevel == LeagueCategory.SILVER);
			Assert.Equal(CyclistType.SPRINTER, sprinter.StaticData.Type);
			Assert.DoesNotContain(Singleton<GameDataManager>.Instance.TeamsStaticDataList, t => t.Cyclists.Contains(sprinter.StaticData));
			Find<ReplacementController>().GetComponentsInChildren<CyclistCardView>().First(c => c.cyclistModel == sprinter).actionButton.onClick.Invoke();
			Tap("MainMenu", Second + "8/ConfirmReplacementButton");
			Assert.Contains(Singleton<GameDataManager>.Instance.PlayerStateData.TeamDataList[0].Cyclists, c => c.StaticData == sprinter.StaticData);
			Assert.DoesNotContain(Singleton<GameDataManager>.Instance.PlayerStateData.TeamDataList[0].Cyclists, c => c.StaticData == replaced.StaticData);

			Tap("MainMenu", Second + "9/NextButton");
			Until(() => GameplayController.Instance != null && GameplayController.Instance.Started);
			Assert.True(Shows("Gameplay", "TutorialUI/Lesson3/Step1"));

			// The fifth scenario: confirming the action's upgrade only shows it; the one started after the claim is paid once.
			MenuAt(GlobalTutorialStep.OUTGAME_V);
			Func<int> level = () => Singleton<Selrolor.TdF.ActionsLevelingManager>.Instance.ActionLevelingDataList.Find(a => a.StaticData.ActionType == CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE).Level;
			int before = level();
			coins = Singleton<PlayerInventory>.Instance.SoftCurrencyAmount;
			for (int part = 1; part <= 3; part++)
				Tap("MainMenu", Fifth + part + "/NextButton");
			Tap("MainMenu", "TeamScreen/ActionsTab/SPRINTING_SPRINT_BEHIND_SOMEONE");
			Tap("MainMenu", "UpgradePopup/buttonParent/buttonToTrainWithCostParent/confirmButton");
			Until(() => Shows("MainMenu", Fifth + "6"));
			Assert.Equal(coins, Singleton<PlayerInventory>.Instance.SoftCurrencyAmount);
			Tap("MainMenu", "TeamScreen/ActionsTab/SPRINTING_SPRINT_BEHIND_SOMEONE");
			Tap("MainMenu", "UpgradePopup/buttonParent/buttonToClaimParent/ClaimButton");
			Until(() => Shows("MainMenu", Fifth + "9") && level() == before + 1);
			Assert.True(Singleton<PlayerInventory>.Instance.SoftCurrencyAmount < coins);
		}
	
		[Fact]
		public void TheOneOnOneLessonRunsOnceFromTheHeadToHeadScreenAndStaysDone()
		{
			Start();
			MenuAt(GlobalTutorialStep.FINISHED);
			Tap("MainMenu", "MainScreen/LeaguesButton");
			Until(() => Shows("MainMenu", "LeaguesScreen/tutorialTextBox"));
			Tap("MainMenu", "LeaguesScreen/tutorialTextBox");
			Tap("MainMenu", "LeaguesScreen/tutorialTextBox");
			Until(() => Singleton<BelviniaManager>.Instance.AllLeaguesDataInitialized() && Singleton<BelviniaManager>.Instance.AllHeadToHeadDataInitialized());
			Engine.RunFrames(10);
			Tap("MainMenu", "LeaguesScreen/headToHeadLeaguesScreenPlay/playButton");
			Until(() => GameplayController.Instance != null && GameplayController.Instance.Started);
			GameplayController.Instance.SetFastForwardingSpeed(4f);
			Tap("GameplayUI", "ResultScreen/continueButton");
			for (int box = 0; box < 3; box++)
				Tap("MainMenu", "LeaguesScreen/tutorialTextBox");
			Tap("MainMenu", "LeaguesScreen/headToHeadLeaguesScreenPlayButton");
			Tap("MainMenu", "LeaguesScreen/tutorialTextBox");
			foreach (string tab in new[] { "leaguesScreenLeaguesInfo", "headToHeadLeaguesScreenRivals", "leaguesScreenGlobalsRanking" })
				Tap("MainMenu", "LeaguesScreen/" + tab + "Button");
			Tap("MainMenu", "LeaguesScreen/tutorialTextBox");
			Assert.False(Shows("MainMenu", "LeaguesScreen/tutorialTextBox"));
			Engine.RunFrames(30);
			foreach (string tab in new[] { "headToHeadLeaguesScreenPlay", "leaguesScreenLeaguesInfo", "leaguesScreenGroupRanking", "leaguesScreenGlobalsRanking", "headToHeadLeaguesScreenRivals" })
				Assert.True(Shows("MainMenu", "LeaguesScreen/" + tab + "Button"), tab);
			Assert.True(Singleton<GameDataManager>.Instance.TutorialState.GetTutorialOfType(TutorialType.ONE_ON_ONE).IsFinished());
			Engine.RunFrames(30);

			NewProcess();
			SceneManager.LoadScene("StartScene");
			Until(() => Find<MainScreen>() != null && Find<MainScreen>().gameObject.activeInHierarchy);
			Tap("MainMenu", "MainScreen/LeaguesButton");
			Engine.RunFrames(30);
			Assert.False(Shows("MainMenu", "LeaguesScreen/tutorialTextBox"));
			Assert.False(Singleton<GameDataManager>.Instance.TutorialState.GetTutorialOfType(TutorialType.INDIVIDUAL_SPRINT_DRAG_AND_DROP).IsFinished());
		}

		[Fact]
		public void G3_LessonVQuitInItsDailyChallengeRaceStartsAgainInLessonVAndEnds()
		{
			Start();
			// the fourth scenario's last part starts the daily challenge's race, which is lesson V
			MenuAt(GlobalTutorialStep.OUTGAME_IV);
			Find<FourthOutgameTutorialScenario>().GoToStep(8);
			Until(() => GameplayController.Instance != null && GameplayController.Instance.Started && GameplayController.Instance.IsMultiplayer);
			Assert.Equal((int)GlobalTutorialStep.INGAME_V, Step);
			Until(() => Shows("Gameplay", "TutorialUI/Lesson5/Step1"));
			Engine.RunFrames(30);

			// Quit and started again: lesson V again, on the tutorial stage, with no multiplayer race pending.
			NewProcess();
			SceneManager.LoadScene("StartScene");
			Until(() => GameplayController.Instance != null && GameplayController.Instance.Started);
			Assert.False(GameplayController.Instance.IsMultiplayer);
			Assert.False(Singleton<GameDataManager>.Instance.MultiplayerStateData.MultiplayerGameStarted);
			Assert.Equal(EtapeType.ETAPE_TUTORIAL, GameplayController.Instance.Map.EtapeData.StaticData.Type);
			Until(() => Shows("Gameplay", "TutorialUI/Lesson5/Step1"));
			Until(() =>
			{
				GameObject gameplay = GameObject.Find("Gameplay");
				Button next = gameplay != null ? gameplay.transform.Find("TutorialUI/Lesson5").GetComponentInChildren<Button>() : null;
				if (next != null)
					next.onClick.Invoke();
				return Step == (int)GlobalTutorialStep.OUTGAME_V;
			});
			Until(() => Shows("MainMenu", Fifth + "1"));
		}

		[Fact]
		public void LessonIIsChaseGoesOnUntilItsStepEndsEvenWhenTheBreakawayIsCaughtAtOnce()
		{
			Start();
			MenuAt(GlobalTutorialStep.INGAME_II);
			Until(() => GameplayController.Instance != null && GameplayController.Instance.Started && GameplayController.Instance.Map != null && Shows("Gameplay", "TutorialUI/Lesson2/Step1"));
			GameplayControllerHandlerTutorial lesson = (GameplayControllerHandlerTutorial)GameplayController.Instance.Adaptee;
			Tap("Gameplay", "TutorialUI/Lesson2/Step1/NextButton");
			Until(() => lesson.TutorialStep == 3);
			// the breakaway right at the peloton's front: the Catch joins it at once
			Team breakaway = GameplayController.Instance.Teams.Find(t => !t.Data.IsPlayerTeam && t.Cyclists.Exists(c => c.Group != GameplayController.Instance.Peloton));
			foreach (Cyclist rider in breakaway.Cyclists)
				rider.Position = new Vector2(GameplayController.Instance.Peloton.GroupBegining, rider.Position.y);
			Engine.RunFrames(10);
			GameObject.Find("GameplayUI").transform.Find("Actions/ActionSelection").GetComponentInChildren<Button>().onClick.Invoke();
			Until(() => lesson.TutorialStep == 5);
			Assert.Same(lesson, GameplayController.Instance.Adaptee);
		}
	}
}
