using Selrolor.Belvinia.Entities;

namespace TdF.ResourcesManagement
{
	/// <summary>A cyclist card: item "I_Cyclist_" + the cyclist's id.</summary>
	public class CyclistItem : InventoryItem
	{
		public const string LABEL_PREFIX = "I_Cyclist_";

		public int CyclistId;

		public CyclistItem(Item item) : base(item)
		{
			CyclistId = NumberFromLabel();
		}
	}
}
