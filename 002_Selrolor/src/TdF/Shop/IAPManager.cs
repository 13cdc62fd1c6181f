using System;
using System.Collections;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using TdF.Player;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TdF.Shop
{
	/// <summary>
	/// In-app purchases: a product bought at the store waits in the processing list until the Belvinia server has validated
	/// its receipt (and granted the package's items).
	/// </summary>
	public class IAPManager : Singleton<IAPManager>
	{
		private const string LAST_IAP_TICKS_KEY = "LastIAPTicks";
		private const string OWNED_IAP_KEY = "OwnedIAP";

		public class PurchaseData
		{
			public IAPPackage package;
			public Transaction transaction;
			public Product product;
			public Action onSuccess;
			public Action<Exception> onFail;
		}

		public List<PurchaseData> BoughtItemsButNotGiven = new List<PurchaseData>();

		private List<PurchaseData> processingList = new List<PurchaseData>();

		public void AddIAPToProcessingList(IAPPackage package, Action onSuccess, Action<Exception> onFail, Transaction transaction, Product product)
		{
			processingList.RemoveAll(p => p.product.definition.storeSpecificId == product.definition.storeSpecificId);
			processingList.Add(new PurchaseData { package = package, transaction = transaction, product = product, onSuccess = onSuccess, onFail = onFail });
		}

		/// <summary>The purchases paid at the store whose items the player has not got yet.</summary>
		public IEnumerator CheckIfThereIsAnythingToGiveToPlayer(Action callback)
		{
			foreach (PurchaseData purchase in processingList)
			{
				if (purchase.product.hasReceipt && !BoughtItemsButNotGiven.Contains(purchase))
				{
					BoughtItemsButNotGiven.Add(purchase);
				}
			}
			if (callback != null)
			{
				callback();
			}
			yield break;
		}

		/// <summary>Has the server validate the store's receipt of the product; the purchase fails when it is not paid.</summary>
		public void ValidatePurchase(Product product, Action onValidationFailed)
		{
			PurchaseData purchase = processingList.Find(p => p.product.definition.storeSpecificId == product.definition.storeSpecificId);
			if (purchase == null || !product.hasReceipt || purchase.transaction == null)
			{
				if (onValidationFailed != null)
				{
					onValidationFailed();
				}
				return;
			}
			Coroutiner.StartCoroutine(ValidatePurchaseInternal(purchase, onValidationFailed));
		}

		private IEnumerator ValidatePurchaseInternal(PurchaseData purchase, Action onValidationFailed)
		{
			IAPFulfillmentReference fulfillment = new IAPFulfillmentReference();
			fulfillment.TransactionId = purchase.transaction.Id;
			fulfillment.PriceReal = purchase.product.metadata.localizedPriceString;
			var request = Registry.IAPGoogleRequestFactory.PrepareBuyRequest(new IAPValidationDataGoogle(purchase.product.receipt, string.Empty, fulfillment));
			yield return request.Send();

			processingList.Remove(purchase);
			BoughtItemsButNotGiven.Remove(purchase);
			if (request.IsSuccessful)
			{
				PlayerPrefs.SetString(LAST_IAP_TICKS_KEY, ServerTime.Now.Ticks.ToString());
				PlayerPrefs.SetString(OWNED_IAP_KEY, PlayerPrefs.GetString(OWNED_IAP_KEY, string.Empty) + purchase.package.Label + ",");
				PlayerPrefs.Save();
				if (purchase.onSuccess != null)
				{
					purchase.onSuccess();
				}
			}
			else
			{
				if (purchase.onFail != null)
				{
					purchase.onFail(request.Error);
				}
				if (onValidationFailed != null)
				{
					onValidationFailed();
				}
			}
		}

		/// <summary>The product that the device's store sells under that id, with its localized price; null when the store does not sell it.</summary>
		public Product GetStoreProduct(string storeId)
		{
			return CodelessIAPStoreListener.Instance.GetProduct(storeId);
		}

		/// <summary>Whether the server validated a purchase of the package on this device.</summary>
		public bool WasPackageBought(string packageLabel)
		{
			return Array.IndexOf(PlayerPrefs.GetString(OWNED_IAP_KEY, string.Empty).Split(','), packageLabel) >= 0;
		}

		/// <summary>What the player bought is kept in the Belvinia inventory: restoring reads it again.</summary>
		public void RestorePurchases(Action callback)
		{
			Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, delegate(Exception ex) {
				if (callback != null)
				{
					callback();
				}
			});
		}

		public bool LastIAPMade30MinsAgoIngame()
		{
			long lastTicks = long.Parse(PlayerPrefs.GetString(LAST_IAP_TICKS_KEY, "0"));
			return lastTicks > 0 && ServerTime.Now.Ticks - lastTicks < TimeSpan.FromMinutes(30).Ticks;
		}
	}
}
