/*
 * Runs a multi-step tutorial from Update, branching on CurrentStep from 0 to 8. Each frame it
 * first deactivates the configured objects. Then the active step polls UI state, such as the
 * upgrade popup, the current screen or the daily challenge, and calls Next() or GoToStep() when
 * its condition is met. Steps 0 to 3 lead through a pedal upgrade on the team management screen
 * and highlight the bike of an owned sprinter found in step 0. Steps 4 to 8 move to the events and
 * daily challenge screens and end by entering the challenge or loading the main menu scene, with
 * setupDone, popupTimer, popupWasActive and csd carrying state between frames.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Selrolor.TdF;
using TdF.ResourcesManagement;

public class FourthOutgameTutorialScenario : AbstractOutgameTutorialScenario {

    /// <summary>
    /// Limits the sprinter lookup and the switch to the bike tab to the first step-0 frame.
    /// </summary>
    private bool setupDone = false;
    /// <summary>
    /// Unscaled seconds counted only in steps 1 and 2, so it keeps growing while Time.timeScale is
    /// 0. It is reset to 0 just before step 1 calls Next().
    /// </summary>
    private float popupTimer = 0f;
    [SerializeField]
    private List<GameObject> objectsToDisable;
    /// <summary>
    /// Latches true on the first step-1 frame that finds the upgrade popup active, after which step
    /// 1 waits for the popup to close.
    /// </summary>
    private bool popupWasActive;
    /// <summary>
    /// Stays null when no owned sprinter is found; steps 1 and 2 then hide the highlight instead of
    /// placing it.
    /// </summary>
    private CyclistStaticData csd;
    public override GlobalTutorialStep tutorialStep
    {
        get { return GlobalTutorialStep.OUTGAME_IV; }
    }

    private void Update()
    {
        // Disable objects
        if (objectsToDisable != null)
        {
            for (int i = 0; i < objectsToDisable.Count; i++)
            {
                if (objectsToDisable[i] != null)
                {
                    objectsToDisable[i].SetActive(false);
                }
            }
        }

        if (CurrentStep == 0)
        {
        	if (!setupDone)
			{
                setupDone = true;
                // Find scans the static list in order, so with several owned sprinters the
                // earliest one listed is chosen.
                csd = Singleton<GameDataManager>.Instance.CyclistsStaticDataList.Find(c =>
                c.Type == CyclistType.SPRINTER && Singleton<TdF.Player.PlayerInventory>.Instance.GetOwnedCyclists().Find(ci => ci.CyclistId == c.CyclistId) != null);
                ((TeamManagmentScreen)screenManager.TeamManagment).GoToBikeTab();
			
			}
            ((TeamManagmentScreen)screenManager.TeamManagment).SetupTutorialState(true);

            // An upgrade that is already done or in progress jumps to step 3; the popup check
            // below is not an else branch and still runs in the same frame.
            if (Singleton<BikeManager>.Instance.AnyUpgradeDone() || Singleton<BikeManager>.Instance.AnyUpgradesInProgress())
            {
                GoToStep(3);
            }

            if (screenManager.UpgradePopup.gameObject.activeInHierarchy)
            {
                Next();
            }
        }
        else if (CurrentStep == 1)
        {

            //Update upgrade position
            if (csd != null && !screenManager.UpgradePopup.gameObject.activeInHierarchy)
            {
                float wdth;
                Vector3 pos = ((TeamManagmentScreen)(((TDFScreenManager)ScreenManager.Instance).TeamManagment)).GetPositionOfCyclistInBike(out wdth, csd);
                // The highlight is 90% of the reported width, e.g. a width of 0.2 gives 0.18.
                ListTutorialSteps[CurrentStep].SetRectangleAndFades(pos, wdth * 0.9f);

            }
            else
            {
                ListTutorialSteps[CurrentStep].HideRectangleAndFades();
            }

            // The timer runs whether or not the popup has been seen yet.
            popupTimer += Time.unscaledDeltaTime;
            if (popupWasActive)
            {
                // Once the popup has been seen, the fake upgrade waits until more than 1 s has
                // passed in this step and the popup is closed again.
                if (popupTimer > 1f && !screenManager.UpgradePopup.gameObject.activeInHierarchy)
                {
                    
                    // After a fake upgrade is added, the soft currency display is animated by
                    // minus the start price of the level-1 pedal part's upgrade, e.g. a price of
                    // 500 passes -500. FindBikeUpgradeFromBikePart must return an item for the
                    // price read.
                    Singleton<BikeManager>.Instance.AddFakeUpgrade();
                    BikePartItem newPart = Singleton<GameDataManager>.Instance.BikeStaticData.GetNextPart(BikePartType.PEDAL, 1);
                    BikeUpgradeItem currUpgrade = Singleton<BikeManager>.Instance.FindBikeUpgradeFromBikePart(newPart);
                    int cost = currUpgrade.UpgradeStartPriceSoftCurrency;
                    ((TDFScreenManager)ScreenManager.Instance).topUI.AnimateSoftCurrencyBy(-cost, 1f , 0);
                    ((TeamManagmentScreen)((TDFScreenManager)ScreenManager.Instance).TeamManagment).Refresh();

                    popupTimer = 0f;
                    Next();
                }
            }
            else
            {
                // The OR keeps the latch set once it is raised; nothing in this class clears it.
                popupWasActive = popupWasActive || screenManager.UpgradePopup.gameObject.activeInHierarchy;
            }
        }
        else if (CurrentStep == 2)
        {//Set the upgrade tutorial panel position
            // Repositions the same 90%-width highlight as step 1, but without hiding it while the
            // popup is open.
            if (csd != null)
            {
                float wdth;
                Vector3 pos = ((TeamManagmentScreen)(((TDFScreenManager)ScreenManager.Instance).TeamManagment)).GetPositionOfCyclistInBike(out wdth, csd);
                ListTutorialSteps[CurrentStep].SetRectangleAndFades(pos, wdth * 0.9f);
            }
            else
            {
                ListTutorialSteps[CurrentStep].HideRectangleAndFades();
            }

            popupTimer += Time.unscaledDeltaTime;
            // The step ends when the popup is open and more than 1 s has passed since step 1 reset
            // the timer.
            if (popupTimer > 1f && screenManager.UpgradePopup.gameObject.activeInHierarchy)
            {
                Next();
            }

        }
        else if (CurrentStep == 3)
        {
            // fast the upgrade
            if (!screenManager.UpgradePopup.gameObject.activeInHierarchy)
            {
                // Upgrade data is reloaded before AnyUpgradeDone is checked, so the check runs on
                // the reloaded state.
                Singleton<BikeManager>.Instance.ReloadBikeUpgrades();
                if (!Singleton<BikeManager>.Instance.AnyUpgradeDone())
                {

                    int cyclistId = screenManager.UpgradePopup.CyclistId;
                    // An id of 0 or less falls back to the first owned cyclist, so at least one
                    // owned cyclist is required in that case.
                    if (cyclistId <= 0)
                    {
                        cyclistId = Singleton<TdF.Player.PlayerInventory>.Instance.GetOwnedCyclists()[0].CyclistId;
                    }

                    BikePartItem newPart = Singleton<GameDataManager>.Instance.BikeStaticData.GetNextPart(BikePartType.PEDAL, 1);
                    string labelOfOwnerBike = Singleton<BikeManager>.Instance.GetCurrentBikeForCyclist(cyclistId).GetCyclistLabelThatHasThisBike();
                    // SpeedUpAllExistingUpgrades runs in the completion callback; the screen
                    // change and Next() below do not wait for it.
                    Singleton<BikeManager>.Instance.UpgradeBikeForCyclist(labelOfOwnerBike, newPart, delegate ()
                    {
                        Singleton<BikeManager>.Instance.SpeedUpAllExistingUpgrades();
                    }, true);
                }

                screenManager.Change(screenManager.MainScreen);

                Next();
            }
        }
        else if (CurrentStep == 4)
        {//Go to event

            screenManager.MainScreen.SetupStateForTutorial();
            // Any screen other than events or main is replaced by the main screen, so the events
            // screen is reached from main.
            if(screenManager.currentScreen != screenManager.EventsScreen && screenManager.currentScreen != screenManager.MainScreen)
            {
                screenManager.Change(screenManager.MainScreen);
            }

            // Step 4 ends as soon as the events screen is current.
            if(screenManager.currentScreen == screenManager.EventsScreen)
            {
                Next();
            }
        }
        else if (CurrentStep == 5)
        {
            if(screenManager.DailyChallengeScreen.gameObject.activeInHierarchy)
            {
                Next();
            }


            // Both checks here can call Next() in the same frame; steps 5 to 7 each call Next()
            // whenever no daily challenge is ongoing, so without one they need no input.
            if(!Singleton<GameDataManager>.Instance.MultiplayerStateData.DailyChallengeIsOngoing())
            {
                Next();
            }
        }
        else if (CurrentStep == 6)
        {
            ((DailyChallengeScreen)screenManager.DailyChallengeScreen).SetupTutorialGlows(true,false,false);

            if(!Singleton<GameDataManager>.Instance.MultiplayerStateData.DailyChallengeIsOngoing())
            {
                Next();
            }
        }
        else if (CurrentStep == 7)
        {
            ((DailyChallengeScreen)screenManager.DailyChallengeScreen).SetupTutorialGlows(false,true,false);

            if(!Singleton<GameDataManager>.Instance.MultiplayerStateData.DailyChallengeIsOngoing())
            {
                Next();
            }
        }
        else if(CurrentStep == 8)
        {

            // Next() is called before the branch. With an ongoing challenge it tries to enter the
            // game, otherwise it loads the "MainMenu" scene.
            Next();

            if(Singleton<GameDataManager>.Instance.MultiplayerStateData.DailyChallengeIsOngoing())
            {
                ((DailyChallengeScreen)screenManager.DailyChallengeScreen).TryGoToGoGame();
            }
            else
            {
                SceneRedirector.LoadScene ( "MainMenu", "menu-scene" );

            }
        }
    }
}
