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
	/// The staff (manager, mechanic, doctor, coach): levels from the inventory, upgrades through Belvinia item upgrades of
	/// the staff member's item (started, sped up and finished through BelviniaTrainingRequests) at the price of his next
	/// level's static data, effects per level from the static data.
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
			yield return new BelviniaTrainingRequests().GetRunningTrainingsCoroutine(delegate(IList<ItemUpgrade> upgrades) {
				foreach (StaffLevelingData data in staff)
				{
					data.Upgrade = upgrades.FirstOrDefault(u => u.ItemLabel == data.ItemLabel);
				}
			}, delegate(Exception ex) {
				Singleton<BelviniaManager>.Instance.HandleErrors(ex);
			});
			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>A next level, no upgrade under way, the player's level, the next level's requirements and its price in soft currency.</summary>
		public bool AreStaffUpgradeRequirementsMet(StaffLevelingData data)
		{
			StaffLevelStaticData nextLevel = data.GetNextLevelStaticDataAllowNull();
			return nextLevel != null && data.Upgrade == null
				&& Singleton<GameDataManager>.Instance.PlayerStateData.Level >= nextLevel.PlayerLevelRequired
				&& Singleton<PlayerInventory>.Instance.SoftCurrencyAmount >= nextLevel.PriceSoft
				&& nextLevel.GetRequirements().TrueForAll(r => r.IsMet(null));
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
			Item item = ItemDatabase.Instance.GetItem(data.ItemLabel).ForUpgradeFromLevel(data.Level);
			yield return new BelviniaTrainingRequests().StartTrainingCoroutine(item, delegate(ItemUpgrade upgrade) {
				data.Upgrade = upgrade;
				Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, errorCallback);
			}, Failed(errorCallback));
		}

		private Action<Exception> Failed(Action<Exception> errorCallback)
		{
			return BelviniaTrainingRequests.Failed(ReloadUpgrades, errorCallback);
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
				Coroutiner.StartCoroutine(new BelviniaTrainingRequests().FinishTrainingCoroutine(data.Upgrade, Finished(data, callback, errorCallback), Failed(errorCallback)));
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
			// at most the base speed-up price: the server reckons the time left
			Coroutiner.StartCoroutine(new BelviniaTrainingRequests().SpeedUpTrainingCoroutine(data.Upgrade, data.Upgrade.UpgradePrice.BaseSpeedupPrice, Finished(data, callback, errorCallback), Failed(errorCallback)));
		}

		private Action<ItemUpgradeTransaction> Finished(StaffLevelingData data, Action callback, Action<Exception> errorCallback)
		{
			return delegate(ItemUpgradeTransaction transaction) {
				data.Upgrade = null;
				data.Level++;
				AddToUpgradePopupsQueue(data);
				Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, errorCallback);
			};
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
