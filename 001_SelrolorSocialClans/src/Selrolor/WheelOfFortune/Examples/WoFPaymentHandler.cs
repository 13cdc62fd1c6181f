using System;
using TdF.Shop;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Selrolor.WheelOfFortune.Examples
{
	// Buys a spin token at the store: the purchase is validated by the game's IAPManager and, once paid, gives the token.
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
				PlayerPrefs.SetInt(PlayerPrefsKeys.SPIN_TOKENS, PlayerPrefs.GetInt(PlayerPrefsKeys.SPIN_TOKENS, 0) + 1);
				PlayerPrefs.Save();
				_onSuccess();
			}, delegate(Exception _exception) {
				_onFailure();
			}, null, spinTokenProduct);
			iapManager.ValidatePurchase(spinTokenProduct, _onFailure);
		}
	}
}
