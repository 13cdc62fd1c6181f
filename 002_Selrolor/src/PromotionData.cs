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
	/// <summary>The bike parts and boosters it gives.</summary>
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
		if (StaticData != null)
		{
			SelectSpecialData();
		}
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
		SelectSpecialData();
		PromotionEndTime = ServerTime.Now.AddHours(StaticData.DurationInHours);
		Singleton<GameDataManager>.Instance.PlayerStateData.CurrentPlayerPromotions.Add(this);
		Singleton<PlayerProfile>.Instance.PromotionHistory.AddPromotionStarted(promotionId, ServerTime.Now);
		if (save)
		{
			Singleton<PlayerProfile>.Instance.SavePromotionHistoryData(false);
			Singleton<PlayerProfile>.Instance.SavePlayerStateData();
		}
	}

	/// <summary>The offer's rider, bike parts and boosters, as its card shows them and its purchase gives them.</summary>
	private void SelectSpecialData()
	{
		CyclistIdDataToGive = StaticData.ShouldGiveCyclist ? StaticData.CyclistId : -1;
		BikePartsSpecialData = SelectBikeParts(StaticData.BikePartsAmountToGive);
		AdditionalBikePartsSpecialData = SelectBikeParts(StaticData.AdditionalBikePartsAmountToGive);
		BoostersSpecialData = SelectBoosters(StaticData.BoostersAmountToGive);
		AdditionalBoostersSpecialData = SelectBoosters(StaticData.AdditionalBoostersAmountToGive);
	}

	/// <summary>That many bike parts of the first level, a kind after the other.</summary>
	private static List<BikePartItemReward> SelectBikeParts(int amount)
	{
		List<BikePartItemReward> kinds = BikeManager.GetAllPossibleRewards(1);
		List<BikePartItemReward> parts = kinds.GetRange(0, Math.Min(amount, kinds.Count));
		for (int i = parts.Count; i < amount; i++)
		{
			parts[i % parts.Count].Quantity++;
		}
		return parts;
	}

	private static List<BoosterRewardData> SelectBoosters(int amount)
	{
		return amount > 0 ? Singleton<Selrolor.TdF.BoostersManager>.Instance.SelectNeededBoosters(amount) : new List<BoosterRewardData>();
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
