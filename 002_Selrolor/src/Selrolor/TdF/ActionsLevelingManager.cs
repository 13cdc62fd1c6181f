using System;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia.Entities;
using TdF.Player;
using TdF.ResourcesManagement;

namespace Selrolor.TdF
{
	/// <summary>
	/// The levels of the player's actions: an action's level is the quantity of its inventory item ("Action_" + the action),
	/// raised by a Belvinia upgrade of that item (started, sped up and finished through BelviniaTrainingRequests) at the
	/// price of the next level's static data.
	/// </summary>
	public class ActionsLevelingManager : Singleton<ActionsLevelingManager>
	{
		public List<ActionLevelingData> ActionLevelingDataList = new List<ActionLevelingData>();

		private Dictionary<ActionLevelingData, ItemUpgrade> upgrades = new Dictionary<ActionLevelingData, ItemUpgrade>();

		/// <summary>The action's leveling, null when the static data has no leveling for it.</summary>
		public ActionLevelingData GetActionData_AllowNull(CyclistActionType action)
		{
			ActionLevelingData loaded = ActionLevelingDataList.Find(a => a.StaticData.ActionType == action);
			if (loaded != null)
			{
				return loaded;
			}
			ActionLevelingStaticData staticData = Singleton<GameDataManager>.Instance.ActionsLevelingDataList.Find(a => a.ActionType == action);
			if (staticData == null)
			{
				return null;
			}
			int level = Singleton<PlayerInventory>.Instance.GetAmountOfItemsPlayerHas("Action_" + action);
			return new ActionLevelingData(staticData, level, level, DateTime.MinValue);
		}

		private static string ItemLabel(ActionLevelingData data)
		{
			return "Action_" + data.StaticData.ActionType;
		}

		/// <summary>The actions of the static data at the inventory's levels, then their upgrades under way.</summary>
		public void LoadData()
		{
			ActionLevelingDataList.Clear();
			foreach (ActionLevelingStaticData staticData in Singleton<GameDataManager>.Instance.ActionsLevelingDataList)
			{
				int level = Singleton<PlayerInventory>.Instance.GetAmountOfItemsPlayerHas("Action_" + staticData.ActionType);
				ActionLevelingDataList.Add(new ActionLevelingData(staticData, level, level, DateTime.MinValue));
			}
			ReloadUpgrades();
		}

		public void ReloadUpgrades()
		{
			Coroutiner.StartCoroutine(new BelviniaTrainingRequests().GetRunningTrainingsCoroutine(delegate(IList<ItemUpgrade> running) {
				upgrades.Clear();
				foreach (ActionLevelingData data in ActionLevelingDataList)
				{
					ItemUpgrade upgrade = running.FirstOrDefault(u => u.ItemLabel == ItemLabel(data));
					SetUpgrade(data, upgrade);
				}
			}, delegate(Exception ex) {
				Singleton<BelviniaManager>.Instance.HandleErrors(ex);
			}));
		}

		private void SetUpgrade(ActionLevelingData data, ItemUpgrade upgrade)
		{
			upgrades.Remove(data);
			data.TargetLevel = data.Level;
			data.UpgradeEndTime = DateTime.MinValue;
			if (upgrade != null)
			{
				upgrades[data] = upgrade;
				data.TargetLevel = data.Level + 1;
				data.UpgradeEndTime = upgrade.EndDate;
			}
		}

		public bool DoesActionAtMaxLevel(ActionLevelingData data)
		{
			return data.GetNextLevelStaticDataAllowNull() == null;
		}

		public bool ToBeClaimed(ActionLevelingData data)
		{
			return data.Level != data.TargetLevel && data.UpgradeEndTime <= ServerTime.Now;
		}

		public int GetOngoingUpgradesCount()
		{
			return ActionLevelingDataList.Count(a => a.Level != a.TargetLevel);
		}

		public bool AnyUpgradeInProgress()
		{
			return ActionLevelingDataList.Any(a => a.Level != a.TargetLevel && !ToBeClaimed(a));
		}

		public bool AnyUpgradeDone()
		{
			return ActionLevelingDataList.Any(ToBeClaimed);
		}

		/// <summary>A next level, no upgrade under way, the next level's requirements and its price in soft currency.</summary>
		public bool CanUpgradeActionRequirementsMet(ActionLevelingData data)
		{
			ActionLevelStaticData next = data.GetNextLevelStaticDataAllowNull();
			return next != null && data.Level == data.TargetLevel
				&& Singleton<PlayerInventory>.Instance.SoftCurrencyAmount >= next.PriceSoft
				&& next.GetRequirements().TrueForAll(r => r.IsMet(null));
		}

		public void UpgradeAction(ActionLevelingData data, Action callback, Action<Exception> errorCallback, bool forceForTutorial = false)
		{
			if (!forceForTutorial && !CanUpgradeActionRequirementsMet(data))
			{
				errorCallback(new InvalidOperationException("ActionsLevelingManager::UpgradeAction - the upgrade of " + data.StaticData.ActionType + " can't start"));
				return;
			}
			Item item = ItemDatabase.Instance.GetItem(ItemLabel(data)).ForUpgradeFromLevel(data.Level);
			Coroutiner.StartCoroutine(new BelviniaTrainingRequests().StartTrainingCoroutine(item, delegate(ItemUpgrade upgrade) {
				SetUpgrade(data, upgrade);
				Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, errorCallback);
			}, Failed(errorCallback)));
		}

		/// <summary>Ends an upgrade whose time is over; the server refuses it before its end.</summary>
		public void FinishUpgrade(ActionLevelingData data, Action callback, Action<Exception> errorCallback)
		{
			if (upgrades[data].Id == null)
			{
				// the tutorial's upgrade of the device only
				SetUpgrade(data, null);
				callback();
				return;
			}
			Coroutiner.StartCoroutine(new BelviniaTrainingRequests().FinishTrainingCoroutine(upgrades[data], Finished(data, callback, errorCallback), Failed(errorCallback)));
		}

		/// <summary>
		/// The tutorial shows an upgrade of the lowest action before one starts for real: an upgrade of the device only,
		/// ended already; reading the upgrades back from the server takes it away.
		/// </summary>
		public void AddFakeUpgrade()
		{
			ActionLevelingData lowest = ActionLevelingDataList.OrderBy(a => a.Level).FirstOrDefault();
			if (lowest != null && !upgrades.ContainsKey(lowest))
			{
				SetUpgrade(lowest, new ItemUpgrade { ItemLabel = ItemLabel(lowest), StartDate = ServerTime.Now, EndDate = ServerTime.Now });
			}
		}

		public void SpeedUpAllExistingUpgrades()
		{
			foreach (ActionLevelingData data in upgrades.Keys.ToList())
			{
				// the tutorial's upgrade of the device only has nothing to speed up
				if (upgrades[data].Id != null)
					SpeedUpUpgrade(data, null, null);
			}
		}

		/// <summary>Ends an upgrade at once, for at most its base speed-up price (the server reckons the time left).</summary>
		public void SpeedUpUpgrade(ActionLevelingData data, Action callback, Action<Exception> errorCallback)
		{
			ItemUpgrade upgrade = upgrades[data];
			Coroutiner.StartCoroutine(new BelviniaTrainingRequests().SpeedUpTrainingCoroutine(upgrade, upgrade.UpgradePrice.BaseSpeedupPrice, Finished(data, callback, errorCallback), Failed(errorCallback)));
		}

		private Action<ItemUpgradeTransaction> Finished(ActionLevelingData data, Action callback, Action<Exception> errorCallback)
		{
			return delegate(ItemUpgradeTransaction transaction) {
				data.Level++;
				SetUpgrade(data, null);
				Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, errorCallback);
			};
		}

		private Action<Exception> Failed(Action<Exception> errorCallback)
		{
			return BelviniaTrainingRequests.Failed(ReloadUpgrades, errorCallback);
		}
	}
}
