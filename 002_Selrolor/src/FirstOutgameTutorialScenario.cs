/*
 * Drives a tutorial scenario frame by frame from Update, branching on CurrentStep. Every frame it
 * deactivates the configured objects. It keeps the team widget's cards hidden until the tutorial
 * results view is inactive, and then animates the widget once. Step 0 opens the widget in tutorial
 * state and step 1 does nothing per frame. Step 2 closes the widget, loads competition 1001's
 * dynamic data once, and switches to the stage screen when that load completes; the teamAnimated
 * and competitionLoading flags keep these one-shot actions from repeating on later frames.
 */
using UnityEngine;
using System.Collections.Generic;
using TdF.ResourcesManagement;

public class FirstOutgameTutorialScenario : AbstractOutgameTutorialScenario
{

    /// <summary>
    /// These are deactivated again on every frame, so anything that turns them back on is undone by
    /// the next Update; a null list and null entries are skipped.
    /// </summary>
    [SerializeField]
    private List<GameObject> objectsToDisable;
    /// <summary>
    /// Set once the widget has been animated and never reset here, so the animation runs at most
    /// once per component instance.
    /// </summary>
    private bool teamAnimated = false;
    /// <summary>
    /// True from the start of the load until its callback runs, so later frames in step 2 cannot
    /// start a second load while one is pending.
    /// </summary>
    private bool competitionLoading = false;

    public override GlobalTutorialStep tutorialStep
    {
        get { return GlobalTutorialStep.OUTGAME_I; }
    }

    private void Update()
    {

        // Disable objects
        if (objectsToDisable != null)
        {
            for(int i = 0 ; i < objectsToDisable.Count ; i++)
            {
                if(objectsToDisable[i] != null)
                {
                    objectsToDisable[i].SetActive ( false );
                }
            }
        }


        // Animate team widget
        if(!teamAnimated)
        {
            ((TDFScreenManager)ScreenManager.Instance).TeamWidget.HideCards();

            // HideCards runs on every frame until this holds; if TutorialResults is null the
            // condition never holds, so the cards are hidden each frame and the widget is never
            // animated.
            if(ScreenManager.Instance.TutorialResults != null
                && !ScreenManager.Instance.TutorialResults.gameObject.activeInHierarchy)
            {
                ((TDFScreenManager)ScreenManager.Instance).TeamWidget.Animate();
                teamAnimated = true;
            }
        }


        if(CurrentStep == 0)
        {
            // click to open
            if(!((TDFScreenManager)ScreenManager.Instance).TeamWidget.IsOpened)
            {
                ((TDFScreenManager)ScreenManager.Instance).TeamWidget.OpenClicked();
                ((TDFScreenManager)ScreenManager.Instance).TeamWidget.SetupStateForTutorial ( false );
            }
        }
        else if(CurrentStep == 1)
        {
            // click a card to flip
        }
        else if(CurrentStep == 2)
        {
            // Closing is attempted on every step-2 frame in which the widget is open, before the
            // screen check below.
            if(((TDFScreenManager)ScreenManager.Instance).TeamWidget.IsOpened)
            {
                ((TDFScreenManager)ScreenManager.Instance).TeamWidget.CloseClicked();
            }

            // The load starts only when the stage screen is not current and no load is pending;
            // once the stage screen is current this test fails, so no further load begins.
            if(!competitionLoading && ((TDFScreenManager)ScreenManager.Instance).currentScreen != ((TDFScreenManager)ScreenManager.Instance).StageScreen)
            {
                competitionLoading = true;
                Helpers.ShowWaitingPopup(true);
                // ne pas attendre la reception de la réponse avant de continuer le didacticiel
                Singleton<GameDataManager>.Instance.CareerStateData.InitInside ();

                //on load la bonne compet
                Singleton<GameDataManager>.Instance.CareerStateData.SetSelectedCompetition (1001);
                // The callback clears the loading flag and hides the waiting popup before it reads
                // the competition data.
                Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().LoadDynamicData(() => {
                    competitionLoading = false;
                    Helpers.ShowWaitingPopup(false);

                    CompetitionStateData competitionStateData = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
                    if(!competitionStateData.IsInProgress)
                    {

                        // Only a competition that is not in progress gets a fresh TeamData; one
                        // already in progress keeps its state.
                        competitionStateData.InitializeWithTeam ( new TeamData(null,true,false,null,-1,-1f), true );

                    }

                    // EtapesDataList must not be empty, because the index used is Count-1, the
                    // last stage in the list.
                    competitionStateData.CurrentEtapeId = competitionStateData.EtapesDataList[competitionStateData.EtapesDataList.Count-1].StaticData.EtapeId;

                    // The current and selected stage ids are made equal before the screen change.
                    competitionStateData.SelectedEtapeId = competitionStateData.CurrentEtapeId;

                    ((TDFScreenManager)ScreenManager.Instance).Change ( ((TDFScreenManager)ScreenManager.Instance).StageScreen );
                });

            }
        }
    }

}
