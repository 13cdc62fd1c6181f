using Selrolor.WheelOfFortune;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Selrolor.WheelOfFortune.Examples
{
    /// <summary>
    /// Init falls back to GetComponent&lt;WheelOfFortune&gt;() when no controller is set, so the
    /// wheel component must sit on the same GameObject.
    /// </summary>
    [RequireComponent(typeof(WheelOfFortune))]
    public class WheelOfFortuneScreen : AbstractScreen, ISpinEventsHandler
    {
        [SerializeField] private WoFWheelView WheelView;
        [SerializeField] private TwoStatesButton SpinWheelButton;
        [SerializeField] private TwoStatesButton BuyTokenButton;
        [SerializeField] private TwoStatesButton ClaimRewardButton;
        [SerializeField] private Text RewardName;
        [SerializeField] private Text RewardQuantity;
        [SerializeField] private Text SpinTokensCounter;
        [SerializeField] private WoFInventoryDisplay InventoryDisplay;

        [Serializable]
        private class TwoStatesButton
        {
            [SerializeField] private Button Button;
            [SerializeField] private GameObject Loader;
            [SerializeField] private Text Label;

            /// <summary>
            /// The button is hidden while the loader shows, so a pending request can't be sent
            /// twice from the same button.
            /// </summary>
            public void SetIsLoading(bool isLoading)
            {
                Button.gameObject.SetActive(!isLoading);
                Loader.SetActive(isLoading);
            }

            public void SetLabel(string text)
            {
                Label.text = text;
            }

            public void SetIsInteractable(bool isInteractable)
            {
                Button.interactable = isInteractable;
            }
        }

        // IWheelOfFortune should provide interface for all general methods that can be used in UI
        // this could be extended easily by adding NetworkWheelOfFortune
        private IWheelOfFortune wheelController;

        // token handler allows you to get/modify tokens and daily spins on the account of the player
        // you could create NetworkWoFTokenHandler to talk with some backend storage
        private ISpinTokenHandler tokenHandler = new WoFSpinTokenHandler();

        // date provider allows you to get/modify date (in UTC) on the account of the player
        // you could create NetworkWoFDateProvider to talk with some backend storage
        private IDateProvider dateProvider = new WoFDateProvider();

        // reward keeper allows you to set/clean rewards that user selected before he/she picks them up
        // you could create NetworkWoFRewardKeeper that stores/loads that data from the backend storage
        private IRewardKeeper rewardKeeper = new WoFRewardKeeper();

        // reward solver allows you to give rewards to the player (display them in the inventory, consume selected IAP etc.)
        // in this example we just get rewards from the inventory keeper that stores data in PlayerPrefs
        // but might be extended to get rewards from the shop of the game or consume their IAPs
        private WoFRewardSolver rewardSolver = new WoFRewardSolver();

        // payment handler is used to load and buy the spin token IAP
        private WoFPaymentHandler paymentHandler = new WoFPaymentHandler();

        // configuration provider could contain any number of rewards (possibily defined in Unity editor)
        private WoFConfigurationProvider configsProvider = new WoFConfigurationProvider();

        private void Awake()
        {
            Init();
        }

        public void Init()
        {
            // The controller is looked up only once, but every Init call still re-runs
            // wheelController.Init, which resets any in-progress spin state.
            if (wheelController == null)
                wheelController = GetComponent<WheelOfFortune>();
            wheelController.Init(configsProvider.GetWheelOfFortuneConfigs(), tokenHandler, dateProvider, rewardKeeper, this);

            paymentHandler.LoadSpinTokenIAP();

            // The label is cleared first so no old price stays when the IAP config is missing; the
            // buy button is then left non-interactable by InitializeUI.
            BuyTokenButton.SetLabel(string.Empty);
            if (paymentHandler.IAPConfig != null)
                BuyTokenButton.SetLabel(paymentHandler.IAPConfig.localizedPriceString);

            // try to restore a pending reward from the reward keeper before showing the screen
            if (wheelController.RestorePendingReward())
                InitializeUI(wheelController.GetLastConfiguration(), wheelController.GetWonReward());
            else
                InitializeUI(wheelController.GetCurrentConfiguration(), null);
        }

        private void Update()
        {
            // The view is only driven after a spin starts; before that it keeps the angle set by
            // InitializeUI.
            if (wheelController.IsRotationStarted() && wheelController.GetRotationInDegrees() != WheelView.GetRotationInDegrees())
            {
                WheelView.SetRotationInDegrees(wheelController.GetRotationInDegrees());
            }
        }

        public void OnSpinButtonPressed()
        {
            // The loader stays until OnSpinStarted or OnSpinFailure comes back, and both of them
            // hide it.
            SpinWheelButton.SetIsLoading(true);
            wheelController.SpinTheWheel();
        }

        public void OnBuySpinTokenPressed()
        {
            BuyTokenButton.SetIsLoading(true);
            paymentHandler.BuySingleSpinToken(RefreshUIAfterBuyingTokenSuccessful, RefreshUIAfterBuyingTokenFailure);
        }

        public void PurchaseTokenPack(Action _onPurchased)
        {
            BuyTokenButton.SetIsLoading(true);
            // The extra callback runs only on success and after the UI has been refreshed; a null
            // callback is skipped.
            paymentHandler.BuySingleSpinToken(() => { RefreshUIAfterBuyingTokenSuccessful(); if (_onPurchased != null) _onPurchased(); }, RefreshUIAfterBuyingTokenFailure);
        }

        public void RemoveAllStoredData()
        {
            // call to player prefs to clean all data
            PlayerPrefsKeys.RemoveAllStoredData();
            // After PlayerPrefs are wiped the UI is rebuilt with no won reward, from the
            // configuration the next spin would use.
            InitializeUI(wheelController.GetCurrentConfiguration());
        }

        public void OnClaimRewardPressed()
        {
            ClaimRewardButton.SetIsLoading(true);

            // reward solver handles rewards and gives them back to the player
            // we have to wait for it to finish before clearing it from the backend storage
            rewardSolver.GiveRewardToPlayer(wheelController.GetWonReward(), OnRewardsGivenSuccessfully, RefreshUIAfterClaimingFailure);
        }

        private void OnRewardsGivenSuccessfully()
        {
            // don't forget to clear pending rewards after you've given them back to the player
            wheelController.CleanAndRefreshRewards();
            // The UI is rebuilt for a fresh spin whether clearing the keeper succeeds or fails.
            rewardKeeper.ClearPendingReward(()=>InitializeUI(wheelController.GetCurrentConfiguration()), ()=>InitializeUI(wheelController.GetCurrentConfiguration()));
        }

        // -------------------------------------------------------------------
        // Below we have implementation of callbacks from ISpinEventsHandler
        public void OnSpinStarted()
        {
            RefreshUIAfterSpinStarted();
        }

        public void OnSpinFailure()
        {
            RefreshUIAfterSpinFailure();
        }

        public void OnSpinFinished()
        {
            ShowRewards();
        }
        // -------------------------------------------------------------------
        
        // -------------------------------------------------------------------
        // Below we have implementation of UI refreshing methods
        private void ResetUI()
        {
            SpinWheelButton.SetIsLoading(false);
            SpinWheelButton.SetIsInteractable(false);
            // The label shows the price of the configuration the next spin would use, e.g. "2 spin
            // tokens".
            SpinWheelButton.SetLabel(wheelController.GetCurrentConfiguration().PriceInTokens +" spin tokens");

            ClaimRewardButton.SetIsLoading(false);
            ClaimRewardButton.SetIsInteractable(false);
            // Everything starts disabled; InitializeUI then enables only what the current state
            // allows.
            RewardName.text = RewardQuantity.text = string.Empty;

            BuyTokenButton.SetIsLoading(false);
            BuyTokenButton.SetIsInteractable(false);

            SpinTokensCounter.text = tokenHandler.GetNumberOfSpinTokens().ToString();
        }

        private void InitializeUI(WoFConfiguration currentConfiguration, WoFReward wonReward = null)
        {
            ResetUI();
            // While a reward is waiting, only claiming is possible and the spin button stays
            // disabled.
            if (wonReward != null)
            {
                RewardName.text = wonReward.Name;
                RewardQuantity.text = wonReward.Quantity.ToString();
                ClaimRewardButton.SetIsInteractable(true);
            }
            else
            {
                SpinWheelButton.SetIsInteractable(wheelController.CanSpinTheWheel());
            }
            InventoryDisplay.RefreshInventory();
            BuyTokenButton.SetIsInteractable(paymentHandler.IAPConfig != null);
            WheelView.SetData(currentConfiguration);
            // For a restored reward rotationProgress is 1, so the view jumps to the final angle;
            // after a reset the progress is 0.
            WheelView.SetRotationInDegrees(wheelController.GetRotationInDegrees());
        }

        private void RefreshUIAfterBuyingTokenSuccessful()
        {
            BuyTokenButton.SetIsLoading(false);
            SpinTokensCounter.text = tokenHandler.GetNumberOfSpinTokens().ToString();
            // rotationStarted stays true after the animation ends until rewards are cleaned, so
            // buying a token never re-enables spinning while a reward is unclaimed.
            SpinWheelButton.SetIsInteractable(!wheelController.IsRotationStarted() && wheelController.CanSpinTheWheel());
            InventoryDisplay.RefreshInventory();
        }

        private void RefreshUIAfterBuyingTokenFailure()
        {
            BuyTokenButton.SetIsLoading(false);
        }

        private void RefreshUIAfterSpinStarted()
        {
            SpinTokensCounter.text = tokenHandler.GetNumberOfSpinTokens().ToString();
            SpinWheelButton.SetIsLoading(false);
            SpinWheelButton.SetIsInteractable(false);
        }

        private void RefreshUIAfterSpinFailure()
        {
            SpinTokensCounter.text = tokenHandler.GetNumberOfSpinTokens().ToString();
            SpinWheelButton.SetIsLoading(false);
            // The controller has already reset its state, so the counter is reread and the button
            // re-enabled for another try.
            SpinWheelButton.SetIsInteractable(true);
        }

        private void RefreshUIAfterClaimingFailure()
        {
            ClaimRewardButton.SetIsLoading(false);
        }

        private void ShowRewards()
        {
            ClaimRewardButton.SetIsLoading(false);
            ClaimRewardButton.SetIsInteractable(true);
            RewardName.text = wheelController.GetWonReward().Name;
            RewardQuantity.text = wheelController.GetWonReward().Quantity.ToString();
        }
    // -------------------------------------------------------------------
    }
}
