using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Selrolor.Belvinia.Entities;
using Selrolor.WheelOfFortune.Examples;
using TdF.Localization;
using TdF.Player;
using TdF.ResourcesManagement;
using TdF.Shop;
using TMPro;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>
	/// A combined offer in full: its card (what it gives and the time left) and its price. Bought with a currency, its
	/// contents are given at once; bought with money, the store is asked and the server grants the package's items. The
	/// spin tokens (kept on the device) and the pack to open are given once the purchase is confirmed.
	/// </summary>
	public class CombinedPromotionPopup : AbstractModalController
	{
		[SerializeField] private CombinedPromotionInShop card;
		[SerializeField] private TextMeshProUGUI priceLabel;

		private PromotionData data;

		void Awake()
		{
			confirmButton.onClick.AddListener(BuyTapped);
			buttonClose.onClick.AddListener(delegate { Close(); });
		}

		public void Setup(PromotionData _data, bool fromShop, bool fromHub = false)
		{
			data = _data;
			PromotionStaticData offer = data.StaticData;
			LocalizationManager localization = Singleton<LocalizationManager>.Instance;
			card.Setup(data);
			priceLabel.text = offer.PriceQuantity > 0 ? offer.PriceQuantity + " " + localization.GetLocalizedString(offer.PriceItemType == "C_SOFT" ? "ID_SHOP_SOFT_CURRENCY" : "ID_SHOP_HARD_CURRENCY")
				: data.GetRealMoneyPrice();
			Singleton<PlayerProfile>.Instance.PromotionHistory.SetGenericPromotionSeen(offer.Type);
			Singleton<PlayerProfile>.Instance.SavePromotionHistoryData();
			GameAnalytics.NewDesignEvent("Promotion:Opened:" + offer.Id + ":" + (fromShop ? "Shop" : fromHub ? "Hub" : "Popup"));
			Open();
		}

		public void BuyTapped()
		{
			PromotionStaticData offer = data.StaticData;
			if (offer.PriceQuantity <= 0)
			{
				Singleton<ShopManager>.Instance.BuyIAPPackage(Singleton<global::TdF.ResourcesManagement.ItemDatabase>.Instance.GetIAPPackage(offer.PriceIAPDefault), delegate {
					data.PurchaseConfirmed(RefreshAfterPurchase, false, true, false);
				}, delegate(Exception ex) {
					Close();
				});
				return;
			}
			Price price = new Price();
			price.Add(offer.PriceItemType, (uint)offer.PriceQuantity);
			PlayerInventory inventory = Singleton<PlayerInventory>.Instance;
			if (!inventory.HasEnoughResourcesForPrice(price))
			{
				Close();
				ScreenManager.Instance.NotEnoughCashModal.SetModalType(NotEnoughCashModalController.CashModalType.CASH);
				ScreenManager.Instance.OpenInteractiveElement(ScreenManager.Instance.NotEnoughCashModal);
				return;
			}
			List<BikePartItemReward> bikeParts = new List<BikePartItemReward>(data.BikePartsSpecialData);
			bikeParts.AddRange(data.AdditionalBikePartsSpecialData);
			ItemsCollection content = new ShopPackReward(GameDataManager.Instance.CyclistsStaticDataList.Find(c => c.CyclistId == data.CyclistIdDataToGive), bikeParts,
				(uint)(offer.SoftCurrencyToGive + offer.AdditionalSoftCurrencyToGive), 0).GenerateItemCollection();
			content.Add("C_HARD", (uint)(offer.HardCurrencyToGive + offer.AdditionalHardCurrencyToGive));
			BoostersManager.Instance.GiveBoosters_AddToCollection(data.AdditionalBoostersSpecialData, BoostersManager.Instance.GiveBoosters_AddToCollection(data.BoostersSpecialData, content));
			Helpers.ShowWaitingPopup(true);
			bool paidInCoins = offer.PriceItemType == "C_SOFT";
			inventory.RemoveCurrencies(paidInCoins ? offer.PriceQuantity : 0, paidInCoins ? 0 : offer.PriceQuantity, delegate(bool paid) {
				if (!paid)
				{
					Helpers.ShowWaitingPopup(false);
					Close();
					return;
				}
				inventory.AddItems(content, delegate(bool added) {
					Singleton<GameDataManager>.Instance.PlayerStateData.RefillTourTickets(offer.StaminaToGive + offer.AdditionalStaminaToGive, true, delegate {
						data.PurchaseConfirmed(RefreshAfterPurchase, true, false, false);
					});
				});
			});
		}

		private void RefreshAfterPurchase()
		{
			PromotionStaticData offer = data.StaticData;
			new WoFSpinTokenHandler().AddSpinTokens(offer.SpinTokensAmountToGive + offer.AdditionalSpinTokensAmountToGive);
			Helpers.ShowWaitingPopup(false);
			Close();
			(ScreenManager.Instance as TDFScreenManager).refreshUI();
			// The shop's card, when it is on screen, turns to the next offer at once.
			MoraleItemsShop shop = FindObjectOfType<MoraleItemsShop>();
			if (shop != null)
			{
				shop.ShopRefreshed();
			}
			if (offer.ShouldGivePack)
			{
				((ScreenManager.Instance as TDFScreenManager).ShopScreen as ShopScreen).packsController.PackPurchaseComplete(Singleton<ItemDatabase>.Instance.GetItem(offer.PackLabel) as ShopPackItem, null);
			}
		}
	}
}
