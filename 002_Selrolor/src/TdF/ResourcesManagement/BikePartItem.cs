using System;
using Selrolor.Belvinia.Entities;

namespace TdF.ResourcesManagement
{
	/// <summary>A bike part: item "I_BikePart_" + type + "_" + level, e.g. "I_BikePart_FRAME_2"; its image is named like the label.</summary>
	public class BikePartItem : InventoryItem
	{
		public const string LABEL_PREFIX = "I_BikePart_";

		public BikePartType Type;
		public int Level;
		public string BundleName = "bike-parts-gfx";
		public string ImageName;

		public BikePartItem(Item item) : base(item)
		{
			string[] parts = label.Substring(LABEL_PREFIX.Length).Split('_');
			Type = (BikePartType)Enum.Parse(typeof(BikePartType), parts[0]);
			Level = NumberFromLabel();
			ImageName = label;
		}

		/// <summary>The part's item label, as the clan market names it.</summary>
		public string ItemName
		{
			get { return label; }
		}
	}
}
