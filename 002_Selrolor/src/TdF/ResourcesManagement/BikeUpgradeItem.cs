using System;
using Selrolor.Belvinia.Entities;

namespace TdF.ResourcesManagement
{
	/// <summary>
	/// A bike upgrade with parts of one type and level: item "BikeUpgrade_" + type + "_" + level; its property
	/// "bike_parts" is how many of those parts starting it takes.
	/// </summary>
	public class BikeUpgradeItem : InventoryItem
	{
		public const string LABEL_PREFIX = "BikeUpgrade_";

		public BikePartType Type;
		public int Level;
		public int UpgradeStartPriceBikePartCount;

		public BikeUpgradeItem(Item item) : base(item)
		{
			string[] parts = label.Substring(LABEL_PREFIX.Length).Split('_');
			Type = (BikePartType)Enum.Parse(typeof(BikePartType), parts[0]);
			Level = NumberFromLabel();
			UpgradeStartPriceBikePartCount = Convert.ToInt32(item.Properties["bike_parts"]);
		}
	}
}
