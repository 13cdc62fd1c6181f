using Selrolor.Authentication.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using TdF;
using TdF.Data;
using TdF.Localization;
using TdF.Player;
using TdF.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
    /// <summary>
    /// One action's card. While not in a popup, it re-checks the upgrade timer about once per
    /// second.
    /// </summary>
    public class ActionCardView : MonoBehaviour
    {
        [SerializeField]
        private GameObject thinkingIcon;     // shows thinking while a request about the state of an upgrade is handled

        [SerializeField]
        private Image actionIcon;       // icon showing which action is that
        [SerializeField]
        private TextMeshProUGUI actionNameLabel;        // title of action
        [SerializeField]
        private TextMeshProUGUI actionNameLabelShadow;        // title of action - it is shadow
        [SerializeField]
        private Image backgroundLeft;
        [SerializeField]
        private Image backgroundRight;
        [SerializeField]
        private GameObject backgroundPartForIndividualActions;

        [SerializeField]
        private GameObject upgradeParent;       // parent to UI elements that appear when action is upgradeable
        [SerializeField]
        private TextMeshProUGUI upgradeToLevelLabel;        // label that says which level will be achieved after upgrading

        [SerializeField]
        private GameObject inProgressParent;        // parent to UI elements that appear when action is in progress
        [SerializeField]
        private TextMeshProUGUI inProgressCostLabel;        // cost of speeding up action if you would want to
        [SerializeField]
        private Image inProgressCostIcon;
        [SerializeField]
        private TextMeshProUGUI inProgressCostFreeLabel;        // if you could speed up action, it says that it is free
        [SerializeField]
        private TextMeshProUGUI inProgressTimeLabel;        // slowly counting down time to finish an action

        [SerializeField]
        private GameObject lockedParent;        // parent to UI elements that appear when action isn't purchased yet
        [SerializeField]
        private GameObject toClaimParent;       // parent to UI elements that appear when action is finished and you can claim it

        [SerializeField]
        private GameObject infoLabelParent;
        [SerializeField]
        private TextMeshProUGUI infoLabelLabel;        // shows level of this action or that it is at max level

        [SerializeField]
        private List<GameObject> tutorialUpgradeButtonGlow;

        #region private values
        public ActionLevelingData Data;
        private ActionLevelStaticData differentFromCurrentLevel;        // it is a better level static data to show, useful in popup so that is why it is here
        private bool showingForPopup;
        private bool thinking;
        private float updateStateTimer;
        #endregion

        #region Unity Callbacks
        void Update()
        {
            UpdateUpgradeState();
        }
        #endregion

        #region public methods
        /// <summary>
        /// initializes card
        /// </summary>
        /// <param name="data">what is the state of action</param>
        /// <param name="_differentFromCurrentLevel">if it is refresh of card in popup, it will take into account that we differ from player's data,
        ///             so it is prepared for presenting other level</param>
        /// <param name="forUpgradePopup">if it is for popup (important for upgrading not across upgrade popup but across action panel)</param>
        public void BuildCard(ActionLevelingData data, ActionLevelStaticData _differentFromCurrentLevel = null, bool forUpgradePopup = false)
        {
            Data = data;
            differentFromCurrentLevel = _differentFromCurrentLevel;
            showingForPopup = forUpgradePopup;

            // load icon
            CyclistStateHandler.LoadCorrectIcon(actionIcon, Data.StaticData.ActionType);

            actionNameLabelShadow.text = actionNameLabel.text = CyclistStateHandler.GetActionName(Data.StaticData.ActionType);    // action name
            backgroundPartForIndividualActions.gameObject.SetActive(CyclistStateHandler.IsIndividualyRegardedAction(data.StaticData.ActionType));
            HideAllStates();
            // Uses the override level if there is one, otherwise the player's level. When both are
            // null, every state section stays hidden and only the icon and name are shown.
            ActionLevelStaticData currentLevel = (differentFromCurrentLevel != null) ? differentFromCurrentLevel : data.GetCurrentLevelStaticDataAllowNull();

            if (currentLevel != null) {
                bool toBeClaimed = ActionsLevelingManager.Instance.ToBeClaimed(Data);           // state of action is claim (when upgrading was finished)
                bool canUpgrade = ActionsLevelingManager.Instance.CanUpgradeActionRequirementsMet(Data);        // state of action is CAN UPGRADE (requirements met)
                bool maxedout = ActionsLevelingManager.Instance.DoesActionAtMaxLevel(Data);         // state of action is at max level

                // "x LEVEL"
                infoLabelParent.SetActive(forUpgradePopup || maxedout);
                infoLabelLabel.text = (maxedout) ? LocalizationManager.Instance.GetLocalizedString("ID_MAX_LEVEL_TRAINING") : LocalizationManager.Instance.GetLocalizedString("ID_LEVEL") + " " + currentLevel.Level;

                // "UPGRADE TO LVL y"
                upgradeParent.SetActive(!forUpgradePopup && !toBeClaimed && !maxedout);
                // Only the {1} placeholder is replaced, with the next level: level 3 gives 4.
                upgradeToLevelLabel.text = LocalizationManager.Instance.GetLocalizedString("ID_TRAIN_TO_LEVEL").Replace("{1}", (currentLevel.Level + 1).ToString());
                inProgressParent.SetActive(false);
                lockedParent.SetActive(false);        // "LOCK" isn't needed anymore
                // Claiming is offered only outside the popup, and never at max level.
                toClaimParent.SetActive(!forUpgradePopup && toBeClaimed && !maxedout);

                // load backgrounds the same as other player/team page levels
                SpriteLoader.LoadSprite(backgroundLeft, "generic-action-card-assets", currentLevel.Level.ToString());
                SpriteLoader.LoadSprite(backgroundRight, "generic-action-card-assets", currentLevel.Level.ToString());
            }

            bool glow = TutorialController.IsMandatoryTutorialInProgress() || PlayerProfile.Instance.ShouldTutorialGlowingBeShown();      // show glow around button if tutorial about upgrades (or maybe profile completion info) is visible

            // The list and its entries may be unassigned, so both are checked before use.
            if (tutorialUpgradeButtonGlow != null) {
                for (int i = 0; i < tutorialUpgradeButtonGlow.Count; i++) {       // enable/disable glowing
                    if (tutorialUpgradeButtonGlow[i] != null) {
                        tutorialUpgradeButtonGlow[i].SetActive(glow);
                    }
                }
            }
        }

        /// <summary>
        /// reload card (and update UI) with the same data and state
        /// </summary>
        public void Refresh()
        {
            // Keeps the override level and popup flag from the last build.
            BuildCard(Data, differentFromCurrentLevel, showingForPopup);
        }

        /// <summary>
        /// callback from tapping on action card and upgrading it if it is possible
        /// </summary>
        public void CardTapped()
        {
            // Taps do nothing in the popup or while a request is pending.
            if (!showingForPopup) {
                if (!thinking) {
                    TeamManagmentScreen.TryToUpgradeAction(Data);
                }
            }
        }
        #endregion

        #region in-game
        /// <summary>
        /// update time of upgrade, when neccessary, update card
        /// </summary>
        /// <param name="force"> if it should check it right now, ignore time from starting period</param>
        private void UpdateUpgradeState(bool force = false)
        {
            if (!showingForPopup) {

                // Uses unscaled time so the countdown keeps running when timeScale is 0.
                updateStateTimer -= Time.unscaledDeltaTime;

                // The timer starts at 0, so the first Update checks right away; after that, every
                // second unless forced.
                if (updateStateTimer <= 0 || force) {
                    updateStateTimer = 1.0f;
                    thinkingIcon.SetActive(thinking);

                    // if an action is currently upgraded
                    if (Data.Level != Data.TargetLevel) {       // if levels are different - it is in progress
                        // While levels differ, the upgrade prompt stays hidden whatever time is
                        // left.
                        upgradeParent.SetActive(false);
                        if (Data.UpgradeEndTime > ServerTime.Now) {     // if upgrading period hasn't ended yet

                            DateTime end = Data.UpgradeEndTime;
                            int cost = Data.GetSpeedUpCost();

                            // show in progress card
                            SetInProgressState(end, cost);
                        }
                        else {
                            // show 'hey, you have upgraded, claim now'
                            inProgressParent.SetActive(false);
                            // Switches to claim once server time reaches the end time; nothing
                            // rebuilds the card back until BuildCard runs again.
                            toClaimParent.SetActive(true);
                        }
                    }
                }
            }
        }
        #endregion

        #region UI
        /// <summary>
        /// hide all children in card, so it is easy to implement new state and it is better than for example typing inProgressParent.SetActive(false); "n" times
        /// </summary>
        private void HideAllStates() {
            infoLabelParent.SetActive(false);
            upgradeParent.SetActive(false);
            inProgressParent.SetActive(false);
            lockedParent.SetActive(false);
            toClaimParent.SetActive(false);
        }

        /// <summary>
        /// Sets bottom part of the card to displaying in progress state of the card
        /// </summary>
        private void SetInProgressState(DateTime endTime, int speedUpCost) {

            inProgressParent.SetActive(!showingForPopup);
            inProgressCostLabel.text = speedUpCost.ToString();

            // A cost of 0 or less shows the free label instead of the price and icon.
            inProgressCostLabel.gameObject.SetActive(speedUpCost > 0);
            inProgressCostIcon.gameObject.SetActive(speedUpCost > 0);
            inProgressCostFreeLabel.gameObject.SetActive(speedUpCost <= 0);

            TimeSpan remainingTime = endTime - ServerTime.Now;
            // Days are folded into hours, so 1 day 2 h 5 min 9 s shows "26:05:09".
            inProgressTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Days * 24 + remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
        }

        /// <summary>
        /// sets thinking state and shows or hides thinking icon
        /// </summary>
        /// <param name="toThink"></param>
        private void Think(bool toThink = true)
        {
            // While thinking is true, CardTapped ignores taps, and each timer tick shows the icon.
            thinking = toThink;
            thinkingIcon.SetActive(thinking);
        }
        #endregion
    }
}
