using System;
using Selrolor.Belvinia.Entities;

/// <summary>
/// A training level of a league: the item "C_TrainConfig_" + league + "_" + level. Its upgrade price is the price and
/// time of training a rider to that level; its properties are the level's benefits.
/// </summary>
public class TrainingStaticData
{
	public Item Item;
	public TrainingBenefits Benefits;
	public uint SoftCurrencyPrice;
	public uint DurationInSeconds;

	public TrainingStaticData(Item item)
	{
		Item = item;
		Benefits = new TrainingBenefits(item, SaveHelper.NumberFromLabel(item.Label), item.Properties);
		UpgradePrice price = item.Content != null && item.Content.UpgradePrices != null && item.Content.UpgradePrices.Count > 0 ? item.Content.UpgradePrices[0] : null;
		if (price != null)
		{
			uint soft;
			SoftCurrencyPrice = price.Price != null && price.Price.TryGetValue("C_SOFT", out soft) ? soft : 0;
			DurationInSeconds = price.DurationSeconds;
		}
	}
}
