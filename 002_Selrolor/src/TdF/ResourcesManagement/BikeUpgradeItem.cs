using System;
using Selrolor.Belvinia.Entities;

namespace TdF.ResourcesManagement
{
	/// <summary>
	/// A bike upgrade with parts of one type and level: item "BikeUpgrade_" + type + "_" + level; its property
	/// "bike_parts" is how many of those parts starting it takes, its upgrade price the soft currency and time it takes,
	/// and its properties "flat", "mountain", "finishing" and "aerodynamics" what it adds to the bike's effects.
	/// </summary>
	public class BikeUpgradeItem : InventoryItem
	{
		public const string LABEL_PREFIX = "BikeUpgrade_";

		public BikePartType Type;
		public int Level;
		public int UpgradeStartPriceBikePartCount;
		public int UpgradeStartPriceSoftCurrency;
		public int UpgradeTime;
		public int FlatEffectInfluence;
		public int MountainEffectInfluence;
		public int FinishingEffectInfluence;
		public int AerodynamicsEffectInfluence;

		public BikeUpgradeItem(Item item) : base(item)
		{
			string[] parts = label.Substring(LABEL_PREFIX.Length).Split('_');
			Type = (BikePartType)Enum.Parse(typeof(BikePartType), parts[0]);
			Level = NumberFromLabel();
			UpgradeStartPriceBikePartCount = Convert.ToInt32(item.Properties["bike_parts"]);
			FlatEffectInfluence = Convert.ToInt32(item.Properties["flat"]);
			MountainEffectInfluence = Convert.ToInt32(item.Properties["mountain"]);
			FinishingEffectInfluence = Convert.ToInt32(item.Properties["finishing"]);
			AerodynamicsEffectInfluence = Convert.ToInt32(item.Properties["aerodynamics"]);
			if (item.Content.UpgradePrices != null && item.Content.UpgradePrices.Count > 0)
			{
				uint soft;
				UpgradeStartPriceSoftCurrency = item.Content.UpgradePrices[0].Price.TryGetValue("C_SOFT", out soft) ? (int)soft : 0;
				UpgradeTime = (int)item.Content.UpgradePrices[0].DurationSeconds;
			}
		}
	}
}
