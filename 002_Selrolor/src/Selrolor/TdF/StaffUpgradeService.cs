using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using TdF.Localization;
using TdF.Player;
using TdF.ResourcesManagement;

namespace Selrolor.TdF
{
	/// <summary>
	/// The staff (manager, mechanic, doctor, coach): levels from the inventory, upgrades through Belvinia item upgrades
	/// priced by the staff item's upgrade prices, effects per level from the static data.
	/// </summary>
	public class StaffUpgradeService : IStaffUpgradeService
	{
		private List<StaffLevelingData> staff = new List<StaffLevelingData>();
		private List<StaffLevelingData> upgradePopupsQueue = new List<StaffLevelingData>();

		public List<StaffLevelingData> GetStaffLevelingDataList()
		{
			return staff;
		}

		public List<StaffLevelingData> GetUpgradePopupsQueue()
		{
			return upgradePopupsQueue;
		}

		public void AddToUpgradePopupsQueue(StaffLevelingData entry)
		{
			if (!upgradePopupsQueue.Contains(entry))
			{
				upgradePopupsQueue.Add(entry);
			}
		}

		public void RemoveUpgradePopupsQueue(StaffLevelingData entry)
		{
			upgradePopupsQueue.Remove(entry);
		}

		public void Init(Action callback)
		{
			LoadStaffLevelingStaticData(delegate {
				Coroutiner.StartCoroutine(LoadOngoingUpgrades(callback));
			});
		}

		public void LoadStaffLevelingStaticData(Action callback)
		{
			staff.Clear();
			foreach (StaffLevelingStaticData staticData in Singleton<GameDataManager>.Instance.StaffLevelingDataList)
			{
				StaffLevelingData data = new StaffLevelingData(staticData);
				data.Level = Singleton<PlayerInventory>.Instance.GetAmountOfItemsPlayerHas(data.ItemLabel);
				staff.Add(data);
			}
			if (callback != null)
			{
				callback();
			}
		}

		public void ReloadUpgrades()
		{
			Coroutiner.StartCoroutine(LoadOngoingUpgrades(null));
		}

		private IEnumerator LoadOngoingUpgrades(Action callback)
		{
			Criteria criteria = new Criteria();
			criteria.SetFieldFilter(ItemUpgradeFields.ProfileId, Singleton<PlayerProfile>.Instance.GetProfile().Id);
			var request = Registry.ItemUpgradeRequestFactory.PrepareGetOngoingItemUpgradesRequest(criteria);
			yield return request.Send();

			if (request.IsSuccessful)
			{
				foreach (StaffLevelingData data in staff)
				{
					data.Upgrade = request.Result.FirstOrDefault(u => u.ItemLabel == data.ItemLabel);
				}
			}
			else
			{
				Singleton<BelviniaManager>.Instance.HandleErrors(request.Error);
			}
			if (callback != null)
			{
				callback();
			}
		}

		private UpgradePrice GetUpgradePrice(StaffLevelingData data)
		{
			InventoryItem item = ItemDatabase.Instance.GetItem(data.ItemLabel);
			if (item == null || item.belviniaItem.Content.UpgradePrices == null || item.belviniaItem.Content.UpgradePrices.Count == 0)
			{
				return null;
			}
			IList<UpgradePrice> prices = item.belviniaItem.Content.UpgradePrices;
			return prices[Math.Min(data.Level, prices.Count - 1)];
		}

		public bool AreStaffUpgradeRequirementsMet(StaffLevelingData data)
		{
			StaffLevelStaticData nextLevel = data.GetNextLevelStaticDataAllowNull();
			UpgradePrice price = GetUpgradePrice(data);
			return nextLevel != null && data.Upgrade == null && price != null
				&& Singleton<GameDataManager>.Instance.PlayerStateData.Level >= nextLevel.PlayerLevelRequired
				&& Singleton<PlayerInventory>.Instance.HasEnoughResourcesForPrice(price.Price);
		}

		public StaffLevelingData GetStaffData_AllowNull(StaffType staffType)
		{
			return staff.Find(s => s.StaticData.StaffType == staffType);
		}

		public StaffLevelStaticData GetCurrentLevelStaffData_AllowNull(StaffType staffType)
		{
			StaffLevelingData data = GetStaffData_AllowNull(staffType);
			return data != null ? data.GetCurrentLevelStaticDataAllowNull() : null;
		}

		public int GetCurrentStaffUpgradeLevel(StaffType staffType)
		{
			StaffLevelingData data = GetStaffData_AllowNull(staffType);
			return data != null ? data.Level : 0;
		}

		public void UpgradeStaff(StaffLevelingData data, Action callback, Action<Exception> errorCallback, bool forceForTutorial = false)
		{
			if (forceForTutorial || AreStaffUpgradeRequirementsMet(data))
			{
				Coroutiner.StartCoroutine(StartUpgrade(data, callback, errorCallback));
			}
			else if (errorCallback != null)
			{
				errorCallback(new InvalidOperationException("Staff upgrade requirements are not met"));
			}
		}

		private IEnumerator StartUpgrade(StaffLevelingData data, Action callback, Action<Exception> errorCallback)
		{
			UpgradeOrder order = new UpgradeOrder {
				ProfileId = Singleton<PlayerProfile>.Instance.GetProfile().Id,
				ItemLabel = data.ItemLabel,
				UpgradePrice = GetUpgradePrice(data)
			};
			var request = Registry.ItemUpgradeRequestFactory.PrepareStartUpgradeRequest(order, Helpers.GenerateIdempotencyId());
			yield return request.Send();

			if (request.IsSuccessful)
			{
				data.Upgrade = request.Result;
				Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, errorCallback);
			}
			else
			{
				Singleton<BelviniaManager>.Instance.HandleErrors(request.Error, errorCallback);
			}
		}

		public void FinishUpgrade(StaffLevelingData data, Action callback, Action<Exception> errorCallback, bool forceForTutorial = false)
		{
			if (data.Upgrade != null && data.Upgrade.Id == null)
			{
				// the tutorial's fake upgrade
				data.Upgrade = null;
				if (callback != null)
				{
					callback();
				}
			}
			else if (data.Upgrade != null && (forceForTutorial || ToBeClaimed(data)))
			{
				Coroutiner.StartCoroutine(EndUpgrade(data, Registry.ItemUpgradeRequestFactory.PrepareFinishUpgradeRequest(data.Upgrade.Id), callback, errorCallback));
			}
			else if (errorCallback != null)
			{
				errorCallback(new InvalidOperationException("No staff upgrade to finish"));
			}
		}

		public void SpeedUpUpgrade(StaffLevelingData data, Action callback, Action<Exception> errorCallback, bool fromSpeedUp = true, bool forceForTutorial = false)
		{
			if (data.Upgrade == null || data.Upgrade.Id == null || ToBeClaimed(data))
			{
				FinishUpgrade(data, callback, errorCallback, forceForTutorial);
				return;
			}
			Price maximumFee = data.Upgrade.UpgradePrice.BaseSpeedupPrice ?? new Price();
			Coroutiner.StartCoroutine(EndUpgrade(data, Registry.ItemUpgradeRequestFactory.PrepareSpeedupUpgradeRequest(data.Upgrade.Id, maximumFee), callback, errorCallback));
		}

		private IEnumerator EndUpgrade(StaffLevelingData data, IRequest<ItemUpgradeTransaction> request, Action callback, Action<Exception> errorCallback)
		{
			yield return request.Send();

			if (request.IsSuccessful)
			{
				data.Upgrade = null;
				data.Level++;
				AddToUpgradePopupsQueue(data);
				Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, errorCallback);
			}
			else
			{
				Singleton<BelviniaManager>.Instance.HandleErrors(request.Error, errorCallback);
			}
		}

		public void SpeedUpAllExistingUpgrades()
		{
			foreach (StaffLevelingData data in GetOngoingUpgrades())
			{
				SpeedUpUpgrade(data, null, null);
			}
		}

		public bool AnyUpgradeDone()
		{
			return staff.Any(ToBeClaimed);
		}

		public bool AnyUpgradeInProgress()
		{
			return GetOngoingUpgradesCount() > 0;
		}

		public int GetOngoingUpgradesCount()
		{
			return GetOngoingUpgrades().Count;
		}

		public List<StaffLevelingData> GetOngoingUpgrades()
		{
			return staff.FindAll(s => s.Upgrade != null && s.UpgradeEndTime > ServerTime.Now);
		}

		public int HowManyUpgradesToClaim()
		{
			return staff.Count(ToBeClaimed);
		}

		public bool ToBeClaimed(StaffLevelingData data)
		{
			return data.Upgrade != null && data.UpgradeEndTime <= ServerTime.Now;
		}

		public int FindLowestUpgradeLevel()
		{
			return staff.Count > 0 ? staff.Min(s => s.Level) : 0;
		}

		public bool IsStaffAtMaxLevel(StaffLevelingData data)
		{
			return data.GetNextLevelStaticDataAllowNull() == null;
		}

		/// <summary>For the tutorial: the lowest staff member gets an upgrade that is already done, claimed without the server.</summary>
		public void AddFakeUpgrade()
		{
			StaffLevelingData lowest = staff.OrderBy(s => s.Level).FirstOrDefault();
			if (lowest != null && lowest.Upgrade == null)
			{
				lowest.Upgrade = new ItemUpgrade { ItemLabel = lowest.ItemLabel, StartDate = ServerTime.Now, EndDate = ServerTime.Now };
			}
		}

		public string GetStaffName(StaffType staffType)
		{
			StaffLevelingData data = GetStaffData_AllowNull(staffType);
			return data != null ? Singleton<LocalizationManager>.Instance.GetLocalizedString(data.StaticData.NameLocalizationId) : staffType.ToString();
		}

		public List<string> GetStaffBenefitsNames(StaffType staffType)
		{
			StaffLevelingData data = GetStaffData_AllowNull(staffType);
			List<string> names = new List<string>();
			if (data != null)
			{
				foreach (string id in data.StaticData.BenefitsLocalizationIds)
				{
					names.Add(Singleton<LocalizationManager>.Instance.GetLocalizedString(id));
				}
			}
			return names;
		}

		/// <summary>The staff member's effect at his level, or at the highest level if max.</summary>
		public float GetCurrentStaffEffect(StaffType staffType, bool max = false)
		{
			StaffLevelingData data = GetStaffData_AllowNull(staffType);
			if (data == null)
			{
				return 0f;
			}
			StaffLevelStaticData level = max ? data.StaticData.Levels.OrderBy(l => l.Level).LastOrDefault() : data.GetCurrentLevelStaticDataAllowNull();
			return level != null ? level.Effect : 0f;
		}
	}
}
