using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using TdF.Player;
using TdF.ResourcesManagement;
using TMPro;
using UnityEngine;

/// <summary>
/// The packs tab of the shop: the starter pack on sale, and the packs bought with real money, given once the
/// store confirmed them.
/// </summary>
public class PacksController : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI starterPackLabel;

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		ShopPackItem starterPack = Singleton<ItemDatabase>.Instance.GetStarterPackShopItem();
		starterPackLabel.gameObject.SetActive(starterPack != null);
		if (starterPack != null)
		{
			List<string> prices = new List<string>();
			foreach (Price price in starterPack.Prices)
			{
				foreach (KeyValuePair<string, uint> currency in price)
					prices.Add(currency.Value + " " + currency.Key);
			}
			starterPackLabel.text = starterPack.label + (prices.Count > 0 ? ": " + string.Join(" / ", prices.ToArray()) : string.Empty);
		}
	}

	/// <summary>
	/// The server granted the pack's items for the purchase: the inventory is read again.
	/// </summary>
	public void PackPurchaseComplete(ShopPackItem pack, IAPPackage package)
	{
		Singleton<PlayerInventory>.Instance.LoadPlayerInventory(() => {
			Refresh();
			(ScreenManager.Instance as TDFScreenManager).refreshUI();
			Helpers.ShowWaitingPopup(false);
		}, (ex) => {
			Helpers.ShowWaitingPopup(false);
			Singleton<BelviniaManager>.Instance.HandleErrors(ex);
		});
	}
}
