using System;
using System.Collections;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using TdF.Player;
using TdF.ResourcesManagement;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TdF.Shop
{
	/// <summary>Buys items for the player's currencies through the Belvinia exchange.</summary>
	public class ShopManager : Singleton<ShopManager>
	{
		public void BuyItem(InventoryItem item, Price price, Action onSuccess, Action<Exception> onFail)
		{
			if (price == null)
			{
				if (onFail != null)
				{
					onFail(new InvalidOperationException("The player cannot afford " + item.label));
				}
				return;
			}
			Coroutiner.StartCoroutine(BuyItemInternal(item, price, onSuccess, onFail));
		}

		/// <summary>Asks the device's store to sell the in-app package; a payment that the store declines fails the purchase.</summary>
		public void BuyIAPPackage(IAPPackage package, Action onSuccess, Action<Exception> onFail)
		{
			Product product = Singleton<IAPManager>.Instance.GetStoreProduct(package.Content.StoreId);
			if (product == null)
			{
				onFail(new InvalidOperationException("The store does not sell " + package.Label));
				return;
			}
			CodelessIAPStoreListener.Instance.InitiatePurchase(product, delegate(Product failedProduct, PurchaseFailureReason reason) {
				Debug.LogWarning("ShopManager::BuyIAPPackage - " + package.Label + " not bought: " + reason);
				onFail(new InvalidOperationException(package.Label + " not bought: " + reason));
			});
		}

		public bool IsIAPProductOwned(string packageLabel)
		{
			return Singleton<IAPManager>.Instance.WasPackageBought(packageLabel);
		}

		private IEnumerator BuyItemInternal(InventoryItem item, Price price, Action onSuccess, Action<Exception> onFail)
		{
			BuyOrder order = BuyOrder.CreateItemBuyOrder();
			order.ProfileId = Singleton<PlayerProfile>.Instance.GetProfile().Id;
			order.PurchasableLabel = item.label;
			order.Quantity = 1;
			order.RequestedPrice = price;

			var request = Registry.ExchangeRequestFactory.PrepareBuyRequest(order, Helpers.GenerateIdempotencyId());
			yield return request.Send();

			if (request.IsSuccessful)
			{
				if (onSuccess != null)
				{
					onSuccess();
				}
			}
			else
			{
				Singleton<BelviniaManager>.Instance.HandleErrors(request.Error, onFail);
			}
		}
	}
}
