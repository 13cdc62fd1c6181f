using Selrolor.Belvinia.Entities;

namespace TdF.ResourcesManagement
{
	/// <summary>A pack sold in the shop: item "Pack_" + name; its property "iap" is the label of the in-app package that sells it for money.</summary>
	public class ShopPackItem : InventoryItem
	{
		public const string LABEL_PREFIX = "Pack_";
		public const string STARTER_PACK_LABEL = "Pack_Starter";

		public string IAPLabel;

		public ShopPackItem(Item item) : base(item)
		{
			object iap;
			IAPLabel = item.Properties != null && item.Properties.TryGetValue("iap", out iap) && iap != null ? iap.ToString() : null;
		}
	}
}
