using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;

namespace TdF.ResourcesManagement
{
	/// <summary>Every item of the game, read from the Belvinia Item resources; the label tells the item's kind.</summary>
	public class ItemDatabase : Singleton<ItemDatabase>
	{
		private const uint PAGE_SIZE = 100;

		private Dictionary<string, InventoryItem> items = new Dictionary<string, InventoryItem>();
		private List<IAPPackage> iapPackages = new List<IAPPackage>();

		/// <summary>Reads all Item resources. Run it (as a coroutine) after the session is created and before the inventory is loaded.</summary>
		public IEnumerator LoadDatabase(Action onSuccess = null, Action<Exception> onFail = null)
		{
			Dictionary<string, InventoryItem> loaded = new Dictionary<string, InventoryItem>();
			uint offset = 0;
			while (true)
			{
				Criteria criteria = new Criteria();
				criteria.Limit = PAGE_SIZE;
				criteria.Offset = offset;
				var request = Registry.ItemResourceRequestFactory.PrepareGetResourcesRequest(criteria);
				yield return request.Send();

				if (!request.IsSuccessful)
				{
					Singleton<BelviniaManager>.Instance.HandleErrors(request.Error, onFail);
					yield break;
				}
				foreach (Item item in request.Result)
				{
					loaded[item.Label] = CreateInventoryItem(item);
				}
				if (request.Result.Count < PAGE_SIZE)
				{
					break;
				}
				offset += PAGE_SIZE;
			}
			items = loaded;

			List<IAPPackage> packages = new List<IAPPackage>();
			for (uint packagesOffset = 0; packagesOffset == packages.Count; packagesOffset += PAGE_SIZE)
			{
				Criteria criteria = new Criteria();
				criteria.Limit = PAGE_SIZE;
				criteria.Offset = packagesOffset;
				var request = Registry.IAPPackageResourceRequestFactory.PrepareGetResourcesRequest(criteria);
				yield return request.Send();

				if (!request.IsSuccessful)
				{
					Singleton<BelviniaManager>.Instance.HandleErrors(request.Error, onFail);
					yield break;
				}
				packages.AddRange(request.Result);
			}
			iapPackages = packages;

			if (onSuccess != null)
			{
				onSuccess();
			}
		}

		private static InventoryItem CreateInventoryItem(Item item)
		{
			string label = item.Label;
			if (label.StartsWith(CyclistItem.LABEL_PREFIX))
				return new CyclistItem(item);
			if (label.StartsWith(BikePartItem.LABEL_PREFIX))
				return new BikePartItem(item);
			if (label.StartsWith(BikeUpgradeItem.LABEL_PREFIX))
				return new BikeUpgradeItem(item);
			if (label.StartsWith(BoosterItem.LABEL_PREFIX))
				return new BoosterItem(item);
			if (label.StartsWith(ShopPackItem.LABEL_PREFIX))
				return new ShopPackItem(item);
			return new InventoryItem(item);
		}

		public InventoryItem GetItem(string label)
		{
			InventoryItem item;
			return label != null && items.TryGetValue(label, out item) ? item : null;
		}

		public CyclistItem GetCyclistItemByID(int cyclistId)
		{
			return GetItem(CyclistItem.LABEL_PREFIX + cyclistId) as CyclistItem;
		}

		public List<BoosterItem> GetBoosterItemsList()
		{
			return items.Values.OfType<BoosterItem>().ToList();
		}

		/// <summary>The team slot items ("TeamSlot_N"), by the number of slots they give.</summary>
		public List<InventoryItem> GetTeamSlotsList()
		{
			return GetSlotsList("TeamSlot_");
		}

		/// <summary>The training slot items ("TrainingSlots_N"), by the number of slots they give.</summary>
		public List<InventoryItem> GetTrainingSlotsList()
		{
			return GetSlotsList("TrainingSlots_");
		}

		private List<InventoryItem> GetSlotsList(string prefix)
		{
			return items.Values.Where(i => i.label.StartsWith(prefix))
				.OrderBy(i => Convert.ToInt32(i.belviniaItem.Properties["slots"])).ToList();
		}

		/// <summary>The in-app packages that the shop shows on that view (their property "ShopView").</summary>
		public List<IAPPackage> GetIAPShopList(IAPShopViewEnum view)
		{
			return iapPackages.FindAll(p => p.Properties != null && p.Properties.ContainsKey("ShopView") && view.ToString().Equals(p.Properties["ShopView"]));
		}

		public IAPPackage GetIAPPackage(string label)
		{
			return iapPackages.Find(p => p.Label == label);
		}

		/// <summary>The packs the shop sells: with a price or an in-app package (a clan goal's reward pack has neither).</summary>
		public List<ShopPackItem> GetShopPacksList()
		{
			return items.Values.OfType<ShopPackItem>().Where(p => p.Prices.Count > 0 || GetIAPPackage(p.IAPLabel) != null).OrderBy(p => p.RarityId).ToList();
		}

		/// <summary>The bike parts of a type, by level.</summary>
		public List<BikePartItem> GetBikePartList(BikePartType type)
		{
			return items.Values.OfType<BikePartItem>().Where(p => p.Type == type).OrderBy(p => p.Level).ToList();
		}

		/// <summary>The upgrades of a part type, by level: the one of level N gives what a part of level N adds to a bike.</summary>
		public List<BikeUpgradeItem> GetBikeUpgradeList(BikePartType type)
		{
			return items.Values.OfType<BikeUpgradeItem>().Where(i => i.Type == type).OrderBy(i => i.Level).ToList();
		}

		public List<BikePartItem> I_Frames { get { return GetBikePartList(BikePartType.FRAME); } }
		public List<BikePartItem> I_Handlebars { get { return GetBikePartList(BikePartType.HANDLEBAR); } }
		public List<BikePartItem> I_Pedals { get { return GetBikePartList(BikePartType.PEDAL); } }
		public List<BikePartItem> I_Shifters { get { return GetBikePartList(BikePartType.SHIFTER); } }
		public List<BikePartItem> I_Wheels { get { return GetBikePartList(BikePartType.WHEEL); } }
		public List<BikeUpgradeItem> I_Frames_UpgradesDone { get { return GetBikeUpgradeList(BikePartType.FRAME); } }
		public List<BikeUpgradeItem> I_Handlebars_UpgradesDone { get { return GetBikeUpgradeList(BikePartType.HANDLEBAR); } }
		public List<BikeUpgradeItem> I_Pedals_UpgradesDone { get { return GetBikeUpgradeList(BikePartType.PEDAL); } }
		public List<BikeUpgradeItem> I_Shifters_UpgradesDone { get { return GetBikeUpgradeList(BikePartType.SHIFTER); } }
		public List<BikeUpgradeItem> I_Wheels_UpgradesDone { get { return GetBikeUpgradeList(BikePartType.WHEEL); } }

		public ShopPackItem GetStarterPackShopItem()
		{
			return GetItem(ShopPackItem.STARTER_PACK_LABEL) as ShopPackItem;
		}
	}
}
