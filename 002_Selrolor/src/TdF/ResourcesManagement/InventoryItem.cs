using System.Collections.Generic;
using Selrolor.Belvinia.Entities;

namespace TdF.ResourcesManagement
{
	/// <summary>An item the player can own, as the Belvinia Item resource of its label describes it.</summary>
	public class InventoryItem
	{
		public string label;
		public Item belviniaItem;

		public InventoryItem(Item item)
		{
			belviniaItem = item;
			label = item.Label;
		}

		/// <summary>The alternative prices of the item (any one of them buys it).</summary>
		public IList<Price> Prices
		{
			get
			{
				return belviniaItem.Content != null && belviniaItem.Content.Price != null ? belviniaItem.Content.Price : new List<Price>();
			}
		}

		/// <summary>
		/// The item with only the upgrade price from the given level, to upgrade it from that level: its upgrade prices are
		/// one a level, in order (the first from level 1).
		/// </summary>
		public Item ForUpgradeFromLevel(int level)
		{
			Item item = new Item();
			item.Label = label;
			item.Content = new Item.Configuration();
			item.Content.UpgradePrices = new List<UpgradePrice> { belviniaItem.Content.UpgradePrices[level - 1] };
			return item;
		}

		/// <summary>The number after the last '_' of the label ("TeamSlot_2" is 2).</summary>
		protected int NumberFromLabel()
		{
			return int.Parse(label.Substring(label.LastIndexOf('_') + 1));
		}
	}
}
