/*
 * Runs an out-game tutorial by polling in Update every frame, branching on CurrentStep and moving
 * on with Next or jumping with GoToStep. The player is led from the daily challenge to the team
 * management actions tab. There, one upgrade of the sprint-behind action is first simulated and
 * then performed for real. Next come the career screen and a fixed competition and stage, and
 * finally the game is launched. One-shot bool flags guard the actions that must happen once, while
 * glows, rectangles and popups are re-applied on every frame.
 */
using Selrolor.TdF;
using System.Collections.Generic;
using UnityEngine;

public class FifthOutgameTutorialScenario : AbstractOutgameTutorialScenario
{
	public override GlobalTutorialStep tutorialStep { get { return GlobalTutorialStep.OUTGAME_V;	} }

	private float popupTimer;
	/// <summary>
	/// These flags keep one-time actions from repeating while Update runs every frame.
	/// step1SetupDone guards step 0, step3SetupDone step 2, step4SetupDone step 3 and
	/// step7SetupDone step 8.
	/// </summary>
	private bool step1SetupDone;
	private bool step3SetupDone;
	private bool step4SetupDone;
	private bool step7SetupDone;

	[SerializeField]
	private List<GameObject> objectsToDisable;

	/// <summary>
	/// Each frame, every non-null listed object is deactivated again, so objects switched back on
	/// elsewhere stay hidden for the whole tutorial.
	/// </summary>
	private void Update()
	{
		if (objectsToDisable != null)
		{
			for (var i = 0; i < objectsToDisable.Count; i++)
			{
				if (objectsToDisable[i] != null)
				{
					objectsToDisable[i].SetActive(false);
				}
			}
		}

		if (CurrentStep == 0)
		{
			if (screenManager.currentScreen != screenManager.DailyChallengeScreen)
			{
				Helpers.ShowWaitingPopup(true);
			}

			// Navigation is retried every frame, and the flag is set only once
			// GoToDailyChallengeLVL2 reports success.
			if (!step1SetupDone && screenManager.currentScreen != screenManager.DailyChallengeScreen)
			{
				if((screenManager.EventsScreen as EventsScreen).GoToDailyChallengeLVL2())
				{
					step1SetupDone = true;
				}
			}
			(screenManager.DailyChallengeScreen as DailyChallengeScreen).SetupTutorialGlows(false, false, true);
			(screenManager.TeamManagment as TeamManagmentScreen).SetupTutorialState(true);

			// With no ongoing or up-to-date daily challenge, step 0 advances; step 1 repeats the
			// same test and advances again to step 2.
			if (!Singleton<GameDataManager>.Instance.MultiplayerStateData.DailyChallengeIsOngoing() ||
			    Singleton<GameDataManager>.Instance.MultiplayerStateData.IsDailyChallengeOutdated())
			{
				Helpers.ShowWaitingPopup(false);
				Next();
			}

			// This check runs after the challenge check in the same frame. A finished or pending
			// upgrade sends the tutorial to step 7, skipping the upgrade steps.
			if (Singleton<ActionsLevelingManager>.Instance.AnyUpgradeDone() ||
			    Singleton<ActionsLevelingManager>.Instance.AnyUpgradeInProgress())
			{
				Helpers.ShowWaitingPopup(false);
				GoToStep(7);
			}
		}
		else if (CurrentStep == 1)
		{
			Helpers.ShowWaitingPopup(false);
			(screenManager.DailyChallengeScreen as DailyChallengeScreen).SetupTutorialGlows(false, false, false);

			screenManager.topUI.ShowTutorialGlow(false, true);

			if (!Singleton<GameDataManager>.Instance.MultiplayerStateData.DailyChallengeIsOngoing() ||
				Singleton<GameDataManager>.Instance.MultiplayerStateData.IsDailyChallengeOutdated())
			{
				Next();
			}
		}
		else if (CurrentStep == 2)
		{
			// The highlight rectangle is refreshed every frame.
			ListTutorialSteps[CurrentStep].UpdateRectangle();
			screenManager.topUI.ShowTutorialGlow(false, false);

			if (!step3SetupDone)
			{
				step3SetupDone = true;
				screenManager.Change(screenManager.TeamManagment);
			}
		}
		else if (CurrentStep == 3)
		{
			float width;
			// Position and width are read again every frame, so the highlight follows the
			// sprint-behind action row.
			var pos = (((ScreenManager.Instance as TDFScreenManager).TeamManagment as TeamManagmentScreen).ActionsLevelingController).GetPositionOfAction(CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE,out width);
			ListTutorialSteps[CurrentStep].SetRectangleAndFades(pos, width);

			if (!step4SetupDone)
			{
				step4SetupDone = true;
				((screenManager.TeamManagment as TeamManagmentScreen)).GoToActionsTab();
			}

			// The step ends when the player opens the upgrade popup.
			if (screenManager.UpgradePopup.gameObject.activeInHierarchy)
			{
				Next();
			}
		}
		else if (CurrentStep == 4)
		{
			// The step runs when the popup closes. A fake upgrade is added and soft currency
			// animates down by the next level's PriceSoft. If GetNextLevelStaticDataAllowNull
			// returns null, the fallback is 1000.
			if (!screenManager.UpgradePopup.gameObject.activeInHierarchy)
			{
				Singleton<ActionsLevelingManager>.Instance.AddFakeUpgrade();
				var actionLevelingData = Singleton<ActionsLevelingManager>.Instance.ActionLevelingDataList
					.Find(a => a.StaticData.ActionType == CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE);
				var res = actionLevelingData.GetNextLevelStaticDataAllowNull();
				int softCost = (res != null) ? res.PriceSoft : 1000;
				(ScreenManager.Instance as TDFScreenManager).topUI.AnimateSoftCurrencyBy(-softCost, 1f, 0f);
				((ScreenManager.Instance as TDFScreenManager).TeamManagment as TeamManagmentScreen).Refresh();


				Next();
			}
		}
		else if (CurrentStep == 5)
		{
			float width;
			var pos = (((ScreenManager.Instance as TDFScreenManager).TeamManagment as TeamManagmentScreen).ActionsLevelingController).GetPositionOfAction(CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE, out width);
			ListTutorialSteps[CurrentStep].SetRectangleAndFades(pos, width);

			// The player opens the same upgrade popup a second time.
			if (screenManager.UpgradePopup.gameObject.activeInHierarchy)
			{
				Next();
			}
		}
		else if (CurrentStep == 6)
		{
			if (!screenManager.UpgradePopup.gameObject.activeInHierarchy)
			{

				// Reloading comes before the AnyUpgradeDone test. If no upgrade exists, the sprint
				// action is upgraded, and its callback speeds up all existing upgrades.
				Singleton<ActionsLevelingManager>.Instance.ReloadUpgrades();
				if (!Singleton<ActionsLevelingManager>.Instance.AnyUpgradeDone())
				{
					var actionLevelingData = Singleton<ActionsLevelingManager>.Instance.ActionLevelingDataList
					.Find(a => a.StaticData.ActionType == CyclistActionType.SPRINTING_SPRINT_BEHIND_SOMEONE);
					Singleton<ActionsLevelingManager>.Instance.UpgradeAction(actionLevelingData, () =>
					{
						Singleton<ActionsLevelingManager>.Instance.SpeedUpAllExistingUpgrades();
					}, null, true);

				}
				screenManager.Change(screenManager.MainScreen);
				Next();
			}
		}
		else if (CurrentStep == 7)
		{
			screenManager.topUI.ShowTutorialGlow(false, true);

			
			// The top UI glow stays on until the player leaves team management.
			if (screenManager.currentScreen != screenManager.TeamManagment)
			{
				Next();
			}
		}
		else if (CurrentStep == 8)
		{
			screenManager.topUI.ShowTutorialGlow(false, false);
			screenManager.MainScreen.SetupStateForTutorial();
			
			// The player is held on the main or career screen.
			if (screenManager.currentScreen != screenManager.CareerScreen &&
				screenManager.currentScreen != screenManager.MainScreen)
			{
				screenManager.Change(screenManager.MainScreen);
			}

			// The flag makes the asynchronous load start only once. The waiting popup stays up
			// until the callback, which starts competition 1004 with a new team if it is not in
			// progress. It then selects stage 100404, opens the stage screen and advances.
			if (screenManager.currentScreen == screenManager.CareerScreen && !step7SetupDone)
			{
				step7SetupDone = true;

				Helpers.ShowWaitingPopup(true);
				Singleton<GameDataManager>.Instance.CareerStateData.InitInside();
				Singleton<GameDataManager>.Instance.CareerStateData.SetSelectedCompetition(1004);
				Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().LoadDynamicData(() =>
				{
					Helpers.ShowWaitingPopup(false);
					var currentCompetition = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
					if (!currentCompetition.IsInProgress)
					{
						currentCompetition.InitializeWithTeam(new TeamData(null,true), true);
					}
					currentCompetition.CurrentEtapeId = 100404;
					currentCompetition.SelectedEtapeId = currentCompetition.CurrentEtapeId;
					(ScreenManager.Instance as TDFScreenManager).Change((ScreenManager.Instance as TDFScreenManager).StageScreen);

					Next();
				});
			}
		}
		else if (CurrentStep == 9)
		{
			screenManager.topUI.ShowTutorialGlow(false, false);
			// Step 9 keeps the stage screen open and has no Next of its own here.
			if (screenManager.currentScreen != screenManager.StageScreen)
			{
				screenManager.Change(screenManager.StageScreen);
			}
		}
		else if (CurrentStep == 10)
		{
			(screenManager.StageScreen as StagesScreen).toGame(4);
			// The game has just been launched with toGame(4). Next runs in the same frame, so step
			// 10 is handled once.
			Next();
		}
	}
}
