using System;
using TdF.Shop;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Selrolor.WheelOfFortune.Examples
{
	// Buys a spin token at the store, as the shop buys an in-app package: a paid purchase waits in the game's IAPManager
	// until it is validated, then gives the token; a payment the store declines fails.
	public class WoFPaymentHandler
	{
		public const string SPIN_TOKEN_STORE_ID = "tdf_spin_token";

		private Product spinTokenProduct;

		public ProductMetadata IAPConfig
		{
			get { return spinTokenProduct != null ? spinTokenProduct.metadata : null; }
		}

		public void LoadSpinTokenIAP()
		{
			spinTokenProduct = CodelessIAPStoreListener.Instance.GetProduct(SPIN_TOKEN_STORE_ID);
		}

		public void BuySingleSpinToken(Action _onSuccess, Action _onFailure)
		{
			IAPManager iapManager = Singleton<IAPManager>.Instance;
			iapManager.AddIAPToProcessingList(null, delegate {
				new WoFSpinTokenHandler().AddSpinTokens(1);
				_onSuccess();
			}, delegate(Exception _exception) {
				_onFailure();
			}, null, spinTokenProduct);
			CodelessIAPStoreListener.Instance.InitiatePurchase(spinTokenProduct, delegate(Product failedProduct, PurchaseFailureReason reason) {
				Debug.LogWarning("WoFPaymentHandler::BuySingleSpinToken - " + SPIN_TOKEN_STORE_ID + " not bought: " + reason);
				_onFailure();
			});
		}
	}
}
