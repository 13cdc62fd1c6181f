using System;
using System.Collections;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using TdF.Player;
using TdF.ResourcesManagement;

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
