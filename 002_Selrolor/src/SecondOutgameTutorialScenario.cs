/*
 * Runs a tutorial from Update, branching on CurrentStep. Step 0 loads competition 1001 and opens
 * the stage screen on a fixed stage. Steps 1 and 2 wait for the shop, open its packs page and
 * highlight the small shop pack card until the buy modal opens. The public GetNeededCyclist,
 * GoToStore and ConfirmReplacement are not called from Update. GetNeededCyclist grants the pack
 * reward and stores the cyclist received, which step 6 highlights in the replacement controller;
 * the later steps wait on modals, and step 9 darkens the overlay while fading the step panel out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using TdF.ResourcesManagement;

public class SecondOutgameTutorialScenario : AbstractOutgameTutorialScenario {

    [SerializeField]
    private List<GameObject> objectsToDisable;

    private CyclistStaticData sprinterCyclist;
    /// <summary>
    /// Set when step 0 starts the load and never cleared, so the load runs at most once per
    /// instance.
    /// </summary>
    private bool transitionToStagesScreenStarted = false;
    /// <summary>
    /// Stops GetNeededCyclist from starting overlapping grants; the success, failure and exception
    /// paths all clear it.
    /// </summary>
    private bool isBuyingPackInProgress = false;
    /// <summary>
    /// Null until a grant succeeds, and then passed to the replacement-controller lookup in step 6.
    /// </summary>
    private CyclistStaticData receivedCyclist = null;

    private PacksController packsController;

    public override GlobalTutorialStep tutorialStep
    {
        get { return GlobalTutorialStep.OUTGAME_II; }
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
            // go to stages screen, force inits competition

            if (((TDFScreenManager)ScreenManager.Instance).currentScreen != ((TDFScreenManager)ScreenManager.Instance).StageScreen && !transitionToStagesScreenStarted)
            {
                transitionToStagesScreenStarted = true;

                Helpers.ShowWaitingPopup(true);
                // ne pas attendre la reception de la réponse avant de continuer le didacticiel
                Singleton<GameDataManager>.Instance.CareerStateData.InitInside();

                //on load la bonne compet
                Singleton<GameDataManager>.Instance.CareerStateData.SetSelectedCompetition(1001);
                // The callback only hides the popup, sets the stage ids and changes screen.
                Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().LoadDynamicData(() => {
                    Helpers.ShowWaitingPopup(false);

                    CompetitionStateData competitionStateData = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
                    if (!competitionStateData.IsInProgress)
                    {

                        competitionStateData.InitializeWithTeam(new TeamData(null, true, false, null, -1, -1f), true);

                    }

                    // The current and selected stages are both set to the fixed id 100101.
                    competitionStateData.CurrentEtapeId = 100101L;

                    competitionStateData.SelectedEtapeId = competitionStateData.CurrentEtapeId;

                    ((TDFScreenManager)ScreenManager.Instance).Change(((TDFScreenManager)ScreenManager.Instance).StageScreen);
                });
            }
        }
        else if (CurrentStep == 1)
        {
            // wait for shop screen
            if (screenManager.currentScreen == screenManager.ShopScreen)
            {
                Next();
            }
        }
        else if (CurrentStep == 2)
        {
            // go to packs-list tab
            if(((ShopScreen)screenManager.ShopScreen).pageView.currentContent.label != "packs")
            {
                ((ShopScreen)screenManager.ShopScreen).pageView.GoTo ( 1 );
            }

            // glow SMALL_SHOP_PACK
            if(packsController == null)
            {
                // Fetched lazily from the packs page's container the first time step 2 runs. Step
                // 4 and GetNeededCyclist dereference it, so step 2 must have run first.
                packsController = ((ShopScreen)screenManager.ShopScreen).pageView.currentContent.container.GetComponent<PacksController> ();
            }

            float width;
            // The card position is queried again on every frame, so the highlight is re-placed
            // each frame.
            Vector3 positionOfCard = packsController.GetPositionOfCardAndCenterIfNecessary ( "ID_SMALL_SHOP_PACK", out width );

            // The highlight is 10% wider than the card, e.g. 0.2 becomes 0.22.
            ListTutorialSteps[CurrentStep].SetRectangleAndFades ( positionOfCard, width * 1.1f );

            // Update has no branch for step 3; GetNeededCyclist's success callback is what calls
            // Next() after this point.
            if (packsController.BuyShopPackModal.gameObject.activeInHierarchy)
            {
                Next ();
            }
        }
        else if (CurrentStep == 4)
        {
            // filler
            if (!packsController.PackOpenModal.gameObject.activeInHierarchy)
            {
                // Waits for the pack opening modal to close.
                Next();
            }
        }
        else if (CurrentStep == 5)
        {
            // set glow on 1st radcard
            float width;
            // Highlights the team widget's first cyclist at 90% width and opens the widget in
            // tutorial state if it is closed.
            Vector3 positionOfFirstCard = ((TDFScreenManager)ScreenManager.Instance).TeamWidget.GetPositionOfFirstCyclist ( out width );

            ListTutorialSteps[CurrentStep].SetRectangleAndFades ( positionOfFirstCard, width*.9f );

            if(!((TDFScreenManager)ScreenManager.Instance).TeamWidget.IsOpened)
            {
                ((TDFScreenManager)ScreenManager.Instance).TeamWidget.OpenClicked();
                ((TDFScreenManager)ScreenManager.Instance).TeamWidget.SetupStateForTutorial ( true );
            }

            // Step 5 ends when the widget reports InReplace.
            if(((TDFScreenManager)ScreenManager.Instance).TeamWidget.InReplace)
            {
                Next();
            }


        }
        else if (CurrentStep == 6)
        {
            // set glow to 1st card in replace controller
            float width;
            // Uses the cyclist stored by GetNeededCyclist's success callback.
            Vector3 positionOfNewCard = ((TDFScreenManager)ScreenManager.Instance).TeamWidget.GetPositionOfCyclistInReplacementController(receivedCyclist, out width);

            ListTutorialSteps[CurrentStep].SetRectangleAndFades(positionOfNewCard, width * 0.9f);

            // when user taps on 1st card in replace controller, go to next step
            if(((TDFScreenManager)ScreenManager.Instance).ChangeCardsModal.gameObject.activeInHierarchy)
            {
                Next();

            }

        }
        else if (CurrentStep == 7)
        {
            // filler
            // wait for user to confirm replacement
            if(!((TDFScreenManager)ScreenManager.Instance).ChangeCardsModal.gameObject.activeInHierarchy)
            {
                // Step 7 ends once the change-cards modal is no longer active.
                Next();
            }
        }
        else if (CurrentStep == 8)
        {
            // filler
        }
        else if(CurrentStep == 9)
        {
            // fade out overlay dark
            if(tutorialOverlay.color.a < 1f)
            {
                // The overlay alpha rises by 0.5 per scaled second, capped at 1, so going from 0
                // takes 2 s. The step panel's alpha is set to 1 minus that value, and Next() is
                // called once the overlay reaches 1.
                float alpha = Mathf.Min ( tutorialOverlay.color.a + Time.deltaTime * 0.5f, 1f );

                tutorialOverlay.color = new Color(tutorialOverlay.color.r, tutorialOverlay.color.g, tutorialOverlay.color.b, alpha);

                ListTutorialSteps[CurrentStep].CanvasGroup.alpha = 1f - alpha;
            }
            else
            {
                Next ();
            }
        }
    }

    public void GoToStore()
    {
        screenManager.Change(screenManager.ShopScreen);
    }

    public void ConfirmReplacement()
    {
        // onConfirm is invoked only while IsStillOpen() returns true.
        if(ScreenManager.Instance.ChangeCardsModal.IsStillOpen())
        {
            ScreenManager.Instance.ChangeCardsModal.onConfirm ();

        }
    }

    public void GetNeededCyclist ( )
    {
        if(!isBuyingPackInProgress)
        {

            // The pack is matched on its NameLocId. The pack must exist, because the result is
            // used below without a null check.
            ShopPackItem packItem = Singleton<ItemDatabase>.Instance.GetShopPacksList().Find ( item => item.NameLocId.Equals ( "ID_SMALL_SHOP_PACK" ) );

            // The reward combines ForceSilverSprinter's cyclist, generated bike parts, 5000u and
            // the multiplier from packsController, which must already be set.
            ShopPackReward reward = new ShopPackReward(packItem.ForceSilverSprinter(), packItem.GenerateBikePartsReward(), 5000u, packsController.softCurrencyMultiplier);
            Helpers.ShowWaitingPopup(true);
            isBuyingPackInProgress = true;
            Singleton<TdF.Player.PlayerInventory>.Instance.AddItems(reward.GenerateItemCollection(), (bool itemsAdded) =>
            {
                if (itemsAdded)
                {
                    packsController.BuyShopPackModal.Close(null);
                    packsController.PackOpenModal.setData(packItem.NameLocId, packItem.RarityId, reward);
                    packsController.PackOpenModal.Open(null);

                    // Records the step after this scenario's tutorialStep (its int value + 1) with
                    // the player profile, before Next() is called.
                    Singleton<TdF.Player.PlayerProfile>.Instance.SetTutorialStep((int)this.tutorialStep + 1, true);

                    // ready for displayin on GUI
                    receivedCyclist = reward.cyclistData;
                    isBuyingPackInProgress = false;
                    Helpers.ShowWaitingPopup(false);
                    Next();
                    PacksController.SendPackRewardAnalytics(packItem, reward);
                }

                else
                {
                    // On a false result the flag and popup are cleared so the grant can be tried
                    // again; the step does not change.
                    isBuyingPackInProgress = false;
                    Helpers.ShowWaitingPopup(false);
                }



            }, delegate (System.Exception ex) {
                // An exception clears the same state as a false result, again leaving the step
                // unchanged.
                isBuyingPackInProgress = false;
                Helpers.ShowWaitingPopup(false);
            }, null);
        }


    }
}
