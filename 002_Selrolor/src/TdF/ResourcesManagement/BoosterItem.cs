using Selrolor.Belvinia.Entities;

namespace TdF.ResourcesManagement
{
	/// <summary>A booster: item "Booster_" + its kind.</summary>
	public class BoosterItem : InventoryItem
	{
		public const string LABEL_PREFIX = "Booster_";

		public BoosterItem(Item item) : base(item)
		{
		}
	}
}
