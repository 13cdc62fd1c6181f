/*
 * Shows a stamina refill offer chosen by an integer id and carries out the purchase when tapped.
 * Id 1 is a free refill earned by watching a rewarded ad. Id 3 uses the B refill amount and price,
 * and any other id above 1 uses the A values, paid in hard currency. Setup must run before Tapped,
 * because Tapped relies on the stored id and repeats the same amount and price lookup.
 */
namespace Selrolor.TdF
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using GameAnalyticsSDK;
    using global::TdF.Player;
    
    public class StaminaShopItem : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI titleLabel;
        
        [SerializeField]
        private TextMeshProUGUI descriptionLabel;
        
        [SerializeField]
        private TextMeshProUGUI freeLabel;
        
        [SerializeField]
        private TextMeshProUGUI costLabel;
        
        [SerializeField]
        private GameObject costIcon;
        
        [SerializeField]
        private Button buttonComponent;

        /// <summary>
        /// Until Setup runs this is 0, which Tapped treats like a paid offer using the A values.
        /// </summary>
        private int id;
    
        // Use this for initialization
        void Start()
        {
            
        }
    
        // Update is called once per frame
        void Update()
        {
            
        }
        
        public void Setup(int _id)
        {
            id = _id;
            
            int cost = 0;
            // The ad refill amount is the default. It stays in effect for id 1 and for any id
            // below 1, for which the cost also stays 0.
            int stamina = GameDataManager.Instance.TourTicketStaticData.StaminaToGiveForAdsDefault;
            
            if (id == 1)
            {
                // Ad readiness is checked only at setup time, so the button state is not updated
                // if an ad becomes ready later.
                buttonComponent.interactable = AdinCube.Rewarded.IsReady();
            }
            
            if (id > 1)
            {
                stamina = id == 3 ? GameDataManager.Instance.TourTicketStaticData.RefillAmountForB : GameDataManager.Instance.TourTicketStaticData.RefillAmountForA;
                cost = id == 3 ? GameDataManager.Instance.TourTicketStaticData.RefillPriceForB : GameDataManager.Instance.TourTicketStaticData.RefillPriceForA;
            }
            
            // A cost of zero or less shows the free label and hides the cost label and the
            // currency icon.
            freeLabel.gameObject.SetActive(cost <= 0);
            costLabel.gameObject.SetActive(cost > 0);
            costIcon.gameObject.SetActive(cost > 0);
            
            freeLabel.text = Singleton<global::TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_FREE");
            costLabel.text = cost.ToString();
            titleLabel.text = stamina.ToString() + "x"; 
            // The key is built from the id, so id 2 reads "ID_STAMINA_SHOP_ITEM_DESCRIPTION_2",
            // and "{1}" in the text is replaced by the stamina amount.
            descriptionLabel.text = Singleton<global::TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_STAMINA_SHOP_ITEM_DESCRIPTION_" + id).Replace("{1}", stamina.ToString());
        }
        
        /// <summary>
        /// Passed to the ads manager, this grants the default ad refill amount once the video has
        /// been watched.
        /// </summary>
        void OnRewardedVideoWatchedCallback()
        {
            GameDataManager.Instance.PlayerStateData.RefillTourTickets(GameDataManager.Instance.TourTicketStaticData.StaminaToGiveForAdsDefault);
        }
        
        public void Tapped()
        {
            if (id == 1)
            {
                // The profile flag is set before the readiness check, so it is recorded even when
                // no ad is shown.
                PlayerProfile.Instance.SetShowStaminaOfferForAds(true);
                
                if (AdinCube.Rewarded.IsReady())
                {
                    GameAnalytics.NewDesignEvent("Ads:StaminaRefillShop");
                    AdsManager.Instance.ShowRewardedAdvertisement(AdsManager.TypeOfRewardedAdvertisement.STAMINA_REFILL, OnRewardedVideoWatchedCallback);
                }
            }
            else
            {
                int stamina = id == 3 ? GameDataManager.Instance.TourTicketStaticData.RefillAmountForB : GameDataManager.Instance.TourTicketStaticData.RefillAmountForA;
                int cost = id == 3 ? GameDataManager.Instance.TourTicketStaticData.RefillPriceForB : GameDataManager.Instance.TourTicketStaticData.RefillPriceForA;
                
                // A balance equal to the cost is enough: a cost of 50 with 50 hard currency goes
                // ahead.
                if (cost <= PlayerInventory.Instance.HardCurrencyAmount)
                {
                    Helpers.ShowWaitingPopup(true);
                    // Tickets are refilled right away, before the currency removal reports back.
                    // The callback ignores its result and only refreshes the UI and hides the
                    // waiting popup.
                    GameDataManager.Instance.PlayerStateData.RefillTourTickets(stamina);
                    PlayerInventory.Instance.RemoveCurrencies(0, cost , result => 
                    {
                        if (ScreenManager.Instance != null)
                        {
                            (ScreenManager.Instance as TDFScreenManager).refreshUI();
                        }
                    
                        Helpers.ShowWaitingPopup(false);
                    });
                    
                    // The currency name is "C_HARD" with its underscore removed, and the item id
                    // combines "StaminaShop_" with the offer id, for example "StaminaShop_2".
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "C_HARD".Replace("_", string.Empty) , cost, "Refill", "StaminaShop_" + id.ToString());
                    
                }
                else
                {
                    // When the player cannot afford the offer, the shared not-enough-cash modal is
                    // set to its cash type before it is opened.
                    ScreenManager.Instance.NotEnoughCashModal.SetModalType(NotEnoughCashModalController.CashModalType.CASH, true);
                    ScreenManager.Instance.OpenInteractiveElement(ScreenManager.Instance.NotEnoughCashModal);
                }
            }
        }
    }
}
