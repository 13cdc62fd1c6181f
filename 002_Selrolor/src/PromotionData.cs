using System;
using TdF.Player;

/// <summary>A promotion running for the player: its offer and when it ends.</summary>
public class PromotionData
{
	public PromotionStaticData StaticData;
	public DateTime PromotionEndTime;

	public PromotionData()
	{
	}

	public PromotionData(int promotionId, DateTime endTime)
	{
		StaticData = Singleton<GameDataManager>.Instance.PromotionsStaticDataList.Find(p => p.Id == promotionId);
		PromotionEndTime = endTime;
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
