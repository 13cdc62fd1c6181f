using System;
using GameAnalyticsSDK;
using Selrolor.Belvinia.Entities;
using TdF.Localization;
using TdF.Player;
using TdF.Shop;
using TMPro;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>
	/// A combined offer in full: what it gives, the time left and its price. Bought with a currency, its coins, cash and
	/// stamina are given at once; bought with money, the store is asked and the server grants the package's items.
	/// </summary>
	public class CombinedPromotionPopup : AbstractModalController
	{
		[SerializeField] private TextMeshProUGUI titleLabel;
		[SerializeField] private TextMeshProUGUI descriptionLabel;
		[SerializeField] private TextMeshProUGUI timerLabel;
		[SerializeField] private TextMeshProUGUI priceLabel;
		[SerializeField] private CombinedPromotionPopupSmallItem softContent;
		[SerializeField] private CombinedPromotionPopupSmallItem hardContent;
		[SerializeField] private CombinedPromotionPopupSmallItem staminaContent;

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
			titleLabel.text = localization.GetLocalizedString(offer.TitleLocalizationId);
			descriptionLabel.text = localization.GetLocalizedString(data.GetPopupDescriptionId());
			SetupContent(softContent, offer.SoftCurrencyToGive + offer.AdditionalSoftCurrencyToGive);
			SetupContent(hardContent, offer.HardCurrencyToGive + offer.AdditionalHardCurrencyToGive);
			SetupContent(staminaContent, offer.StaminaToGive + offer.AdditionalStaminaToGive);
			priceLabel.text = offer.PriceQuantity > 0 ? offer.PriceQuantity + " " + localization.GetLocalizedString(offer.PriceItemType == "C_SOFT" ? "ID_SHOP_SOFT_CURRENCY" : "ID_SHOP_HARD_CURRENCY")
				: data.GetRealMoneyPrice();
			Singleton<PlayerProfile>.Instance.PromotionHistory.SetGenericPromotionSeen(offer.Type);
			Singleton<PlayerProfile>.Instance.SavePromotionHistoryData();
			GameAnalytics.NewDesignEvent("Promotion:Opened:" + offer.Id + ":" + (fromShop ? "Shop" : fromHub ? "Hub" : "Popup"));
			Open();
		}

		private void SetupContent(CombinedPromotionPopupSmallItem content, int amount)
		{
			content.gameObject.SetActive(amount > 0);
			content.Setup(amount, null);
		}

		protected override void Update()
		{
			if (data != null)
			{
				TimeSpan left = data.PromotionEndTime.Subtract(ServerTime.Now);
				timerLabel.text = Helpers.GetTimeLeftString(left > TimeSpan.Zero ? left : TimeSpan.Zero);
			}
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
			ItemsCollection content = new ItemsCollection();
			content.Add("C_SOFT", (uint)(offer.SoftCurrencyToGive + offer.AdditionalSoftCurrencyToGive));
			content.Add("C_HARD", (uint)(offer.HardCurrencyToGive + offer.AdditionalHardCurrencyToGive));
			Helpers.ShowWaitingPopup(true);
			bool paidInCoins = offer.PriceItemType == "C_SOFT";
			inventory.RemoveCurrencies(paidInCoins ? offer.PriceQuantity : 0, paidInCoins ? 0 : offer.PriceQuantity, delegate(bool paid) {
				inventory.AddItems(content, delegate(bool added) {
					Singleton<GameDataManager>.Instance.PlayerStateData.RefillTourTickets(offer.StaminaToGive + offer.AdditionalStaminaToGive, true, delegate {
						data.PurchaseConfirmed(RefreshAfterPurchase, true, false, false);
					});
				});
			});
		}

		private void RefreshAfterPurchase()
		{
			Helpers.ShowWaitingPopup(false);
			Close();
			(ScreenManager.Instance as TDFScreenManager).refreshUI();
		}
	}
}
