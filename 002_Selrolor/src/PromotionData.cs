using System;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using TdF.Player;
using TdF.ResourcesManagement;

/// <summary>A promotion running for the player: its offer and when it ends.</summary>
public class PromotionData
{
	public PromotionStaticData StaticData;
	public DateTime PromotionEndTime;
	/// <summary>The bike parts and boosters it gives, drawn for this player; none in the offers of this build.</summary>
	public List<BikePartItemReward> BikePartsSpecialData;
	public List<BikePartItemReward> AdditionalBikePartsSpecialData;
	public List<BoosterRewardData> BoostersSpecialData;
	public List<BoosterRewardData> AdditionalBoostersSpecialData;
	/// <summary>The rider it gives, and the training level he comes with.</summary>
	public int CyclistIdDataToGive = -1;
	public int CyclistTrainingData;

	public int PromotionId
	{
		get { return StaticData.Id; }
	}

	public PromotionData()
	{
	}

	public PromotionData(int promotionId, DateTime endTime)
	{
		StaticData = Singleton<GameDataManager>.Instance.PromotionsStaticDataList.Find(p => p.Id == promotionId);
		PromotionEndTime = endTime;
	}

	public bool PromotionStillOngoing()
	{
		return StaticData != null && PromotionEndTime > ServerTime.Now;
	}

	public string GetPopupDescriptionId()
	{
		return StaticData.DescriptionLocalizationId;
	}

	/// <summary>The store's price of the in-app package that sells the offer for money; empty when it is not sold for money.</summary>
	public string GetRealMoneyPrice()
	{
		IAPPackage package = Singleton<ItemDatabase>.Instance.GetIAPPackage(StaticData.PriceIAPDefault);
		UnityEngine.Purchasing.Product product = package != null ? Singleton<TdF.Shop.IAPManager>.Instance.GetStoreProduct(package.Content.StoreId) : null;
		return product != null ? product.metadata.localizedPriceString : string.Empty;
	}

	public void StartPromotion(int promotionId, bool save)
	{
		StaticData = Singleton<GameDataManager>.Instance.PromotionsStaticDataList.Find(p => p.Id == promotionId);
		if (StaticData == null)
		{
			UnityEngine.Debug.LogError("PromotionData::StartPromotion - no promotion " + promotionId);
			return;
		}
		PromotionEndTime = ServerTime.Now.AddHours(StaticData.DurationInHours);
		Singleton<GameDataManager>.Instance.PlayerStateData.CurrentPlayerPromotions.Add(this);
		Singleton<PlayerProfile>.Instance.PromotionHistory.AddPromotionStarted(promotionId, ServerTime.Now);
		if (save)
		{
			Singleton<PlayerProfile>.Instance.SavePromotionHistoryData(false);
			Singleton<PlayerProfile>.Instance.SavePlayerStateData();
		}
	}

	/// <summary>
	/// The promotion was paid: it ends, and its content (granted with the purchase) is recorded to be given to the player.
	/// </summary>
	public void PurchaseConfirmed(Action callback, bool paidWithCurrency, bool paidWithRealMoney, bool paidWithAd)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Promotion:Bought:" + StaticData.Id + ":" + (paidWithRealMoney ? "IAP" : paidWithAd ? "Ad" : paidWithCurrency ? "Currency" : "Free"));
		Singleton<GameDataManager>.Instance.PlayerStateData.CurrentPlayerPromotions.Remove(this);
		Singleton<PlayerProfile>.Instance.PurchaseHistory.AddPromotionPurchase(StaticData.Id);
		Singleton<PlayerProfile>.Instance.PurchaseHistory.CheckIfAnyPromotionContentToGive();
		Singleton<PlayerProfile>.Instance.SavePlayerStateData(callback, true);
	}
}
