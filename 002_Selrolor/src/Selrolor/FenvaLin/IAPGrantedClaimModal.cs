/*
 * Lets the player claim an in-app purchase that the store has already granted. Setup stores the
 * purchase data and opens the modal only when a product and a transaction are present.
 * ClaimClicked shows a waiting popup and starts a 30-second timeout. It then registers the package
 * with IAPManager, with ClaimingFinished and ClaimingError as callbacks, and starts purchase
 * validation, invalidating the transaction in that callback. It closes the modal right away.
 * ClaimingFinished grants by package type: a starter pack goes to the PacksController, a promotion
 * is confirmed, and anything else reloads the inventory. A timeout or failure goes through
 * ClaimingError, which invalidates the transaction.
 */
using UnityEngine;
using TdF.Shop;
using Selrolor.Belvinia;
using Selrolor.FenvaLin;
using Selrolor.Belvinia.Entities;
using TdF.ResourcesManagement;
using Selrolor.TrackingSystem;
using GameAnalyticsSDK;

namespace Selrolor.FenvaLin
{
    public class IAPGrantedClaimModal : AbstractModalController
    {
        private IAPManager.PurchaseData purchaseData;

        /// <summary>
        /// -1 means no claim is pending. A positive value is the seconds left before a timeout.
        /// </summary>
        private float timeoutTimer = -1;

        void Update()
        {
            // Uses unscaled time, so the countdown runs even when the game's time scale is
            // changed.
            if (timeoutTimer > 0f)
            {
                timeoutTimer -= Time.unscaledDeltaTime;
                if (timeoutTimer <= 0f)
                {
                    Helpers.ShowWaitingPopup(false);
                    // A timeout takes the same error path as a failed claim, which also
                    // invalidates the transaction.
                    ClaimingError(new System.Exception("Timeout"));
                    Close();
                }
            }
        }

        public void Setup(IAPManager.PurchaseData _purchaseData)
        {
            purchaseData = _purchaseData;
            // Resetting here keeps a countdown from an earlier claim from firing on new data.
            timeoutTimer = -1;
            if (purchaseData != null && purchaseData.product != null && purchaseData.transaction != null)
            {
                Debug.LogWarning(purchaseData.package.Label);
                ScreenManager.Instance.OpenInteractiveElement(this);
            }
        }

        public void ClaimClicked()
        {
            // The timer is started before the null check, so it also runs when the data is
            // missing.
            timeoutTimer = 30;
            if (purchaseData != null && purchaseData.product != null)
            {
                Debug.Log("IAPGrantedClaimModal::ClaimClicked - product: " + purchaseData.product.definition.storeSpecificId + " - transaction: " + purchaseData.transaction);
                Helpers.ShowWaitingPopup(true);

                Singleton<IAPManager>.Instance.AddIAPToProcessingList(purchaseData.package, ClaimingFinished, ClaimingError, purchaseData.transaction, purchaseData.product);

                // The transaction id is captured now, so the validation callback invalidates the
                // transaction that was claimed.
                string transactionId = purchaseData != null && purchaseData.transaction != null ? purchaseData.transaction.Id : null;
                // Once validation calls back, the started transaction is invalidated on the
                // backend and reported to analytics and to the IAP log as a warning.
                Singleton<IAPManager>.Instance.ValidatePurchase(purchaseData.product, () =>
                {
                    if (transactionId != null)
                    {
                        Singleton<BelviniaManager>.Instance.InvalidateIAPTransaction(transactionId);
                        GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, "IAP - Invalidating started transaction FROM granted claim popup: " + transactionId);
                        Singleton<Selrolor.TdF.ServiceLocator>.Instance.Logging.Log(Selrolor.TdF.LoggingCategory.IAP, Selrolor.TdF.LoggingPiority.WARNING, "IAP - Invalidating started transaction FROM granted claim popup: " + transactionId);
                    }
                });
            }
            else
                Debug.LogError("IAPGrantedClaimModal::ClaimClicked - purchaseData or product is null!");
            // Runs at once in both branches; the claim result arrives later through the callbacks.
            Close();
        }

        void ClaimingFinished()
        {
            Debug.Log("IAPGrantedClaimModal::ClaimingFinished - product: " + purchaseData.product.definition.storeSpecificId);
            ShopPackItem storePackItem = Singleton<ItemDatabase>.Instance.GetStarterPackShopItem();
            // A starter-pack purchase refreshes the UI and hands completion to the shop's "packs"
            // page controller.
            if (purchaseData != null && purchaseData.package != null && purchaseData.package.Label != null && purchaseData.package.Label.Equals(storePackItem.IAPLabel))
            {
                ((ScreenManager.Instance as TDFScreenManager)).refreshUI();

                PacksController packsController = ((ScreenManager.Instance as TDFScreenManager).ShopScreen as ShopScreen).pageView.contentList.Find(c => c.label.Equals("packs")).container.GetComponent<PacksController>();
                if (packsController != null)
                {
                    packsController.PackPurchaseComplete(storePackItem, purchaseData.package);
                }
                else
                {
                    Helpers.ShowWaitingPopup(false);
                    Debug.LogError("IAPGrantedClaimModal::ClaimingFinished - packsController is null!");
                }
            }
            else if (purchaseData != null && purchaseData.package != null && purchaseData.package.Label != null && Singleton<GameDataManager>.Instance.PromotionsStaticDataList.Find(p => p.PriceIAPDefault.Equals(purchaseData.package.Label)) != null)
            {
                // Matches the player's active promotion through its default IAP price label.
                PromotionData currProm = Singleton<GameDataManager>.Instance.PlayerStateData.CurrentPlayerPromotions.Find(p => p.StaticData.PriceIAPDefault.Equals(purchaseData.package.Label));
                if (currProm != null)
                {
                    currProm.PurchaseConfirmed(null, false, true, false);
                }
                else
                {
                    //This case is only when a offline user has already lost the Piggy and play in a new session without the Piggy yet his purchase confirmed
                    PromotionStaticData currStatic = Singleton<GameDataManager>.Instance.PromotionsStaticDataList.Find(p => p.PriceIAPDefault.Equals(purchaseData.package.Label));
                    if (currStatic != null)
                    {
                        // Builds a new promotion from the static data, so the confirmed purchase
                        // is applied even though the player no longer holds that promotion.
                        PromotionData newPromo = new PromotionData();
                        newPromo.StartPromotion(currStatic.Id, false);
                        newPromo.PurchaseConfirmed(null, false, true, false);
                    }
                }
            }
            else
            {
                // Any other package is granted by reloading the inventory. The waiting popup is
                // hidden on success and on failure.
                Singleton<global::TdF.Player.PlayerInventory>.Instance.LoadPlayerInventory(() =>
                {
                    ((ScreenManager.Instance as TDFScreenManager)).refreshUI();
                    Helpers.ShowWaitingPopup(false);
                }, (ex) =>
                {
                    Helpers.ShowWaitingPopup(false);
                });
            }
        }

        /// <summary>
        /// Hides the popup and passes the exception to BelviniaManager. It then invalidates the
        /// transaction when one is known, so the claim is not kept pending.
        /// </summary>
        void ClaimingError(System.Exception ex)
        {
            Helpers.ShowWaitingPopup(false);
            Singleton<BelviniaManager>.Instance.HandleErrors(ex);
            if (ex != null)
                Debug.LogError(ex.ToString());

            Singleton<Selrolor.TdF.ServiceLocator>.Instance.Logging.Log(Selrolor.TdF.LoggingCategory.IAP, Selrolor.TdF.LoggingPiority.ERROR, "IAP claim - error, invalidating transaction");

            if (purchaseData != null && purchaseData.transaction != null)
                Singleton<BelviniaManager>.Instance.InvalidateIAPTransaction(purchaseData.transaction.Id);
        }
    }
}
