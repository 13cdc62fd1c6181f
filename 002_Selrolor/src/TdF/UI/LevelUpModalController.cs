/*
 * Level-up reward modal. PrepareToShow must run first: it stores the rewards and callback and
 * reads the soft and hard currency amounts from the rewards, with stamina passed in separately. It
 * shows only reward rows with non-zero amounts, plus a team slot row when any of five TeamSlot
 * keys is present. ClaimedClicked, guarded by claimingStarted, hides the claim button, adds the
 * rewards to the inventory, logs each one to analytics and starts particle effects. On success it
 * refills stamina or saves player state, passing the callback on, then closes after one second; on
 * failure it shows an error and allows claiming again.
 */
using GameAnalyticsSDK;
using Selrolor.Belvinia.Entities;
using Selrolor.TdF;
using System;
using TdF.Localization;
using TdF.Player;
using TMPro;
using UIManager;
using UnityEngine;
using UnityEngine.UI;

namespace TdF.UI
{
    public class LevelUpModalController : AbstractModalController
    {

        public TextMeshProUGUI levelReachedLabel;

        [SerializeField]
        private GameObject teamSlot;
        [SerializeField]
        private GameObject softReward;
        [SerializeField]
        private TextMeshProUGUI softRewardLabel;
        [SerializeField]
        private GameObject hardReward;
        [SerializeField]
        private TextMeshProUGUI hardRewardLabel;
        [SerializeField]
        private GameObject staminaReward;
        [SerializeField]
        private TextMeshProUGUI staminaRewardLabel;
        [SerializeField]
        private GenericParticleFillEffect coinsParticleEffect;
        [SerializeField]
        private GenericParticleFillEffect cashParticleEffect;
        [SerializeField]
        private GenericParticleFillEffect staminaParticleEffect;

        [SerializeField]
        private Transform coinsParticleEffectTarget;
        [SerializeField]
        private Transform cashParticleEffectTarget;
        [SerializeField]
        private Transform staminaParticleEffectTarget;

        [SerializeField]
        private GameObject claimButtonReference;


        private ItemsCollection rewards;
        private Action callback;

        /// <summary>
        /// Set in PrepareToShow. They decide which rows and particle effects appear and whether
        /// stamina is refilled.
        /// </summary>
        private uint coinsToGive = 0, cashToGive = 0, staminaToGive = 0;

        /// <summary>
        /// Blocks repeat clicks while a claim is in progress. It is cleared by a failed claim and
        /// by the next PrepareToShow.
        /// </summary>
        private bool claimingStarted = false;

        public override void Close (UnityEngine.Object param = null)
        {
            base.Close (param);

            // During the mandatory tutorial the modal closes without the screen manager refreshing
            // its UI.
            if (TutorialController.IsMandatoryTutorialInProgress ()) return;

            (ScreenManager.Instance as TDFScreenManager).updateUI ();
        }

        public void ClaimedClicked ()
        {
            if (!claimingStarted) {
                claimingStarted = true;

                if (claimButtonReference != null) {
                    claimButtonReference.gameObject.SetActive (false);
                }


                // Only the success handler uses the callback. The analytics and particle steps
                // below run whether or not adding succeeds.
                Singleton<PlayerInventory>.Instance.AddItems (rewards, success => {
                    // With stamina to give, the callback goes to the ticket refill with the amount
                    // as int. Otherwise it goes to the player state save.
                    if (staminaToGive > 0) {
                        Singleton<GameDataManager>.Instance.PlayerStateData.RefillTourTickets (
                            (int)staminaToGive,
                            false,
                            callback
                        );
                    } else {
                        Singleton<PlayerProfile>.Instance.SavePlayerStateData (
                            callback,
                            true
                        );
                    }

                    // The close runs one second after the success handler, not when the refill or
                    // save finishes.
                    Coroutiner.CallMethodWithDelay (() => {
                        Close ();
                    }, 1.0f);
                }, ex => {
                    (ScreenManager.Instance as TDFScreenManager).DisappearingMessageModal.Setup (Singleton<LocalizationManager>.Instance.GetLocalizedString ("ID_SERVER_ERROR_POPUP_HEADER") + ", " + Singleton<LocalizationManager>.Instance.GetLocalizedString ("ID_TRY_AGAIN"));
                    claimButtonReference.gameObject.SetActive (true);
                    claimingStarted = false;
                });

                foreach (var reward in rewards) {
                    // Underscores are removed from each key in the event, so C_SOFT is logged as
                    // CSOFT with its amount.
                    GameAnalytics.NewResourceEvent (GAResourceFlowType.Source, reward.Key.Replace ("_", string.Empty), reward.Value, "Reward", "LevelUpReward");
                }

                if (coinsParticleEffect != null && coinsToGive > 0)
                    coinsParticleEffect.StartAnimation (coinsParticleEffectTarget, (int)coinsToGive);
                if (cashParticleEffect != null && cashToGive > 0)
                    cashParticleEffect.StartAnimation (cashParticleEffectTarget, (int)cashToGive);
                if (staminaParticleEffect != null && staminaToGive > 0)
                    staminaParticleEffect.StartAnimation (staminaParticleEffectTarget, (int)staminaToGive);
            }
        }

        public void PrepareToShow (int levelReached, ItemsCollection _rewards, Action _callback, int _staminaToGive)
        {

            callback = _callback;
            rewards = _rewards;


            rewards.TryGetValue ("C_SOFT", out coinsToGive);
            rewards.TryGetValue ("C_HARD", out cashToGive);
            // Stamina comes from the argument, not from the rewards collection.
            staminaToGive = (uint)_staminaToGive;

            levelReachedLabel.text = levelReached.ToString ();

            claimingStarted = false;

            if (claimButtonReference != null) {
                claimButtonReference.gameObject.SetActive (true);
            }

            // Each row is hidden when its amount is 0, but its label is still updated.
            softReward.SetActive (coinsToGive != 0);
            softRewardLabel.text = coinsToGive.ToString ();
            hardReward.SetActive (cashToGive != 0);
            hardRewardLabel.text = cashToGive.ToString ();
            staminaReward.SetActive (staminaToGive != 0);
            staminaRewardLabel.text = staminaToGive.ToString ();


            // Only slot keys 1 to 5 are checked.
            var hasTeamSlots = rewards.ContainsKey ("TeamSlot_1")||
             rewards.ContainsKey ("TeamSlot_2")||
             rewards.ContainsKey ("TeamSlot_3")||
             rewards.ContainsKey ("TeamSlot_4")||
             rewards.ContainsKey ("TeamSlot_5");

            teamSlot.SetActive (hasTeamSlots);
        }
    }
}
