using Selrolor.Belvinia.Entities;

namespace TdF.ResourcesManagement
{
	/// <summary>A booster: item "Booster_" + its kind.</summary>
	public class BoosterItem : InventoryItem
	{
		public const string LABEL_PREFIX = "Booster_";

		public Selrolor.TdF.BoosterType BoosterType;

		public Item Item
		{
			get { return belviniaItem; }
		}

		public BoosterItem(Item item) : base(item)
		{
			BoosterType = (Selrolor.TdF.BoosterType)NumberFromLabel();
		}
	}
}
