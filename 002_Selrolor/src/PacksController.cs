using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Selrolor.Belvinia.Entities;
using TdF.Localization;
using TdF.Player;
using TdF.ResourcesManagement;
using TdF.Shop;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The packs tab of the shop: a card per pack with its price in coins, cash or money. A pack bought is opened here: its
/// contents are drawn, added to the player's inventory and shown card by card.
/// </summary>
public class PacksController : MonoBehaviour
{
	public BuyShopPackModalController BuyShopPackModal;
	public PackOpenModalController PackOpenModal;
	/// <summary>A pack without a rider gives this many times its coins more.</summary>
	public uint softCurrencyMultiplier = 1;

	[SerializeField] private Button packCardPrefab;

	private List<Button> cards = new List<Button>();

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		List<ShopPackItem> packs = Singleton<ItemDatabase>.Instance.GetShopPacksList();
		for (int i = 0; i < packs.Count; i++)
		{
			ShopPackItem pack = packs[i];
			if (cards.Count <= i)
			{
				Button card = Instantiate(packCardPrefab, packCardPrefab.transform.parent);
				card.onClick.AddListener(delegate { PackTapped(pack); });
				cards.Add(card);
			}
			cards[i].name = pack.label;
			cards[i].gameObject.SetActive(true);
			cards[i].GetComponentInChildren<TextMeshProUGUI>(true).text = Singleton<LocalizationManager>.Instance.GetLocalizedString(pack.NameLocId) + ": " + PriceText(pack);
		}
		packCardPrefab.gameObject.SetActive(false);
	}

	private static string PriceText(ShopPackItem pack)
	{
		IAPPackage package = GetIAPPackage(pack);
		if (package != null)
		{
			var product = Singleton<IAPManager>.Instance.GetStoreProduct(package.Content.StoreId);
			return product != null ? product.metadata.localizedPriceString : "-";
		}
		int soft = pack.GetSoftCurrencyPrice();
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		return soft > 0 ? soft + " " + localization.GetLocalizedString("ID_SHOP_SOFT_CURRENCY") : pack.GetHardCurrencyPrice() + " " + localization.GetLocalizedString("ID_SHOP_HARD_CURRENCY");
	}

	private static IAPPackage GetIAPPackage(ShopPackItem pack)
	{
		return Singleton<ItemDatabase>.Instance.GetIAPPackage(pack.IAPLabel);
	}

	private void PackTapped(ShopPackItem pack)
	{
		BuyShopPackModal.setData(pack);
		BuyShopPackModal.confirmCallback = delegate { Buy(pack); };
		BuyShopPackModal.Open();
	}

	/// <summary>With a price the player can pay, the price is taken and the pack opened; otherwise the not-enough-cash modal shows.</summary>
	private void Buy(ShopPackItem pack)
	{
		IAPPackage package = GetIAPPackage(pack);
		if (package != null)
		{
			Singleton<ShopManager>.Instance.BuyIAPPackage(package, delegate { PackPurchaseComplete(pack, package); }, delegate(Exception ex) {
				BuyShopPackModal.Close();
			});
			return;
		}
		Price price = Singleton<PlayerInventory>.Instance.GetFirstAffordablePrice(pack);
		if (price == null)
		{
			BuyShopPackModal.Close();
			ScreenManager.Instance.NotEnoughCashModal.SetModalType(NotEnoughCashModalController.CashModalType.CASH, true);
			ScreenManager.Instance.OpenInteractiveElement(ScreenManager.Instance.NotEnoughCashModal);
			return;
		}
		uint soft, hard;
		price.TryGetValue("C_SOFT", out soft);
		price.TryGetValue("C_HARD", out hard);
		Helpers.ShowWaitingPopup(true);
		Singleton<PlayerInventory>.Instance.RemoveCurrencies(soft, hard, delegate(bool paid) {
			PackPurchaseComplete(pack, null);
		});
	}

	/// <summary>
	/// The pack was paid (with currency, or with money through the store): its contents are drawn, added to the inventory
	/// and shown in the pack-opening modal.
	/// </summary>
	public void PackPurchaseComplete(ShopPackItem pack, IAPPackage package)
	{
		ShopPackReward reward = new ShopPackReward(pack.GenerateCyclistReward(), pack.GenerateBikePartsReward(), pack.GenerateSoftCurrencyReward(), softCurrencyMultiplier);
		Helpers.ShowWaitingPopup(true);
		Singleton<PlayerInventory>.Instance.AddItems(reward.GenerateItemCollection(), delegate(bool added) {
			Helpers.ShowWaitingPopup(false);
			BuyShopPackModal.Close();
			(ScreenManager.Instance as TDFScreenManager).refreshUI();
			PackOpenModal.setData(pack.NameLocId, pack.RarityId, reward);
			PackOpenModal.Open();
			SendPackRewardAnalytics(pack, reward);
		}, delegate(Exception ex) {
			Helpers.ShowWaitingPopup(false);
			BuyShopPackModal.Close();
		});
	}

	/// <summary>Where the card of that pack is on the screen (the packs are all in view).</summary>
	public Vector3 GetPositionOfCardAndCenterIfNecessary(string nameLocId, out float width)
	{
		int index = Singleton<ItemDatabase>.Instance.GetShopPacksList().FindIndex(p => p.NameLocId == nameLocId);
		return Helpers.GetScreenPosition((RectTransform)cards[index].transform, out width);
	}

	public static void SendPackRewardAnalytics(ShopPackItem pack, ShopPackReward reward)
	{
		GameAnalytics.NewDesignEvent("Shop:PackOpened:" + pack.label + ":" + (reward.cyclistData != null ? reward.cyclistData.LeagueLevel.ToString() : "NoRider"));
	}
}
