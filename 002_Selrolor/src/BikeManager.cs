using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using TdF.Player;
using TdF.ResourcesManagement;

/// <summary>
/// The bikes of the player's riders. Upgrading a part to a level is a Belvinia upgrade of the "BikeUpgrade_" item of that
/// part and level, whose upgrade price takes the soft currency and the parts; it is started, sped up and finished through
/// BelviniaTrainingRequests. The parts' levels of each rider, and which rider each running upgrade is for, are kept in the profile.
/// </summary>
public class BikeManager : Singleton<BikeManager>
{
	private const string PROFILE_KEY = "Bikes";

	private Dictionary<int, BikeUpgradeData> bikes = new Dictionary<int, BikeUpgradeData>();
	private Dictionary<string, int> upgradedBikes = new Dictionary<string, int>();

	/// <summary>What the count bike parts of a stage's reward may be: count parts of each kind, at the first level.</summary>
	public static List<BikePartItemReward> GetAllPossibleRewards(int count)
	{
		List<BikePartItemReward> rewards = new List<BikePartItemReward>();
		foreach (BikePartType type in System.Enum.GetValues(typeof(BikePartType)))
		{
			BikePartItem part = Singleton<ItemDatabase>.Instance.GetItem(BikePartItem.LABEL_PREFIX + type + "_1") as BikePartItem;
			if (count > 0 && part != null)
			{
				rewards.Add(new BikePartItemReward { Item = part, Quantity = count });
			}
		}
		return rewards;
	}

	public void LoadData()
	{
		LoadFromProfile();
		ReloadBikeUpgrades();
	}

	public void ReloadBikeUpgrades(Action callback = null)
	{
		Coroutiner.StartCoroutine(new BelviniaTrainingRequests().GetRunningTrainingsCoroutine(delegate(IList<ItemUpgrade> upgrades) {
			foreach (BikeUpgradeData bike in bikes.Values)
			{
				bike.Upgrade = null;
			}
			foreach (ItemUpgrade upgrade in upgrades.Where(u => upgradedBikes.ContainsKey(u.Id)))
			{
				GetBike(upgradedBikes[upgrade.Id]).Upgrade = upgrade;
			}
			if (callback != null)
			{
				callback();
			}
		}, delegate(Exception ex) {
			Singleton<BelviniaManager>.Instance.HandleErrors(ex);
		}));
	}

	private BikeUpgradeData GetBike(int cyclistId)
	{
		BikeUpgradeData bike;
		if (!bikes.TryGetValue(cyclistId, out bike))
		{
			bike = bikes[cyclistId] = new BikeUpgradeData(cyclistId);
		}
		return bike;
	}

	/// <summary>The bike of the rider whose item label is given ("I_Cyclist_" + id).</summary>
	public BikeUpgradeData GetCyclistBikeUpgradeData(string cyclistLabel)
	{
		return cyclistLabel != null ? GetBike(SaveHelper.NumberFromLabel(cyclistLabel)) : null;
	}

	public List<BikeUpgradeData> GetOngoingUpgrades()
	{
		return bikes.Values.Where(b => b.Upgrade != null).ToList();
	}

	public int HowManyPlayerRidersBikesUpgrading()
	{
		return GetOngoingUpgrades().Count;
	}

	public bool AnyUpgradesInProgress()
	{
		return bikes.Values.Any(b => b.Upgrade != null && b.RemainingTimeInSeconds > 0);
	}

	public bool AnyUpgradeDone()
	{
		return bikes.Values.Any(b => b.Upgrade != null && b.RemainingTimeInSeconds <= 0);
	}

	public bool DoesBikeHaveMaxLevel(BikeData bike)
	{
		return bike.AreAllUpgradesDone();
	}

	public BikeUpgradeItem FindBikeUpgradeFromBikePart(BikePartItem part)
	{
		return part != null ? ItemDatabase.Instance.GetBikeUpgradeList(part.Type).Find(u => u.Level == part.Level) : null;
	}

	/// <summary>0 when a part of the bike can be upgraded with the parts owned, else the fewest parts missing for one.</summary>
	public int CantAffordUpgradeBecauseOfBikeParts(CyclistData cyclistData)
	{
		BikeData bike = cyclistData.BikeData;
		int fewestMissing = int.MaxValue;
		foreach (BikePartType type in Enum.GetValues(typeof(BikePartType)))
		{
			BikeUpgradeItem upgrade = FindBikeUpgradeFromBikePart(Singleton<GameDataManager>.Instance.BikeStaticData.GetNextPart(type, bike.GetCurrentLevel(type)));
			if (upgrade != null)
			{
				fewestMissing = Math.Min(fewestMissing, Math.Max(0, upgrade.UpgradeStartPriceBikePartCount - Singleton<PlayerInventory>.Instance.GetAmountOfBikeParts(type, upgrade.Level)));
			}
		}
		return fewestMissing == int.MaxValue ? 0 : fewestMissing;
	}

	/// <summary>No upgrade of his bike under way, a part left to upgrade, and the requirements of the bike's level met.</summary>
	public bool AreUpgradeRequirementsMet(CyclistData cyclistData)
	{
		BikeData bike = cyclistData.BikeData;
		return GetBike(cyclistData.StaticData.CyclistId).Upgrade == null && !bike.AreAllUpgradesDone()
			&& UpgradeRequirementsListData.AreMet(Singleton<GameDataManager>.Instance.BikeUpgradeRequirementsList, bike.GetOverallUpgradesLevel(), cyclistData);
	}

	/// <summary>Starts the upgrade of a part to the given part's level: its soft currency and parts are taken by the server.</summary>
	public void UpgradeBikeForCyclist(int cyclistId, BikePartItem part, Action callback, Action<Exception> errorCallback)
	{
		BikeUpgradeItem upgrade = FindBikeUpgradeFromBikePart(part);
		BikeUpgradeData bike = GetBike(cyclistId);
		if (upgrade == null || bike.Upgrade != null || bike.GetLevelOfBikePart(part.Type) + 1 != part.Level
			|| !Singleton<PlayerInventory>.Instance.HasEnoughtBikePartsForUpgrade(upgrade)
			|| Singleton<PlayerInventory>.Instance.SoftCurrencyAmount < upgrade.UpgradeStartPriceSoftCurrency)
		{
			errorCallback(new InvalidOperationException("BikeManager::UpgradeBikeForCyclist - the upgrade of " + (part != null ? part.label : "no part") + " can't start"));
			return;
		}
		StartUpgrade(bike, upgrade, callback, errorCallback);
	}

	/// <summary>The tutorial's upgrade of a part of a rider's bike (by the rider's item label), started without the checks: the server takes its price.</summary>
	public void UpgradeBikeForCyclist(string cyclistLabel, BikePartItem part, Action callback, bool forceForTutorial)
	{
		StartUpgrade(GetCyclistBikeUpgradeData(cyclistLabel), FindBikeUpgradeFromBikePart(part), callback, null);
	}

	private void StartUpgrade(BikeUpgradeData bike, BikeUpgradeItem upgrade, Action callback, Action<Exception> errorCallback)
	{
		Coroutiner.StartCoroutine(new BelviniaTrainingRequests().StartTrainingCoroutine(upgrade.belviniaItem, delegate(ItemUpgrade started) {
			upgradedBikes[started.Id] = bike.CyclistId;
			bike.Upgrade = started;
			Save();
			Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, errorCallback);
		}, Failed(errorCallback)));
	}

	public BikeData GetCurrentBikeForCyclist(int cyclistId)
	{
		return new BikeData(CyclistItem.LABEL_PREFIX + cyclistId);
	}

	/// <summary>
	/// The tutorial shows an upgrade of the bike the upgrade popup showed (its pedals' next level) before one starts for
	/// real: an upgrade of the device only, ended already; reading the upgrades back from the server takes it away.
	/// </summary>
	public void AddFakeUpgrade()
	{
		int cyclistId = ((TDFScreenManager)ScreenManager.Instance).UpgradePopup.CyclistId;
		BikeUpgradeData bike = GetBike(cyclistId > 0 ? cyclistId : Singleton<PlayerInventory>.Instance.GetOwnedCyclists()[0].CyclistId);
		if (bike.Upgrade == null)
		{
			bike.Upgrade = new ItemUpgrade { ItemLabel = "BikeUpgrade_PEDAL_" + (bike.PedalLevel + 1), StartDate = ServerTime.Now, EndDate = ServerTime.Now };
		}
	}

	public void SpeedUpAllExistingUpgrades()
	{
		foreach (BikeUpgradeData bike in GetOngoingUpgrades())
		{
			// the tutorial's upgrade of the device only has nothing to speed up
			if (bike.Upgrade.Id != null)
				SpeedUpUpgrade(bike, null, null);
		}
	}

	public void FinishUpgrade(BikeUpgradeData bike, Action callback, Action<Exception> errorCallback)
	{
		if (bike.Upgrade.Id == null)
		{
			// the tutorial's upgrade of the device only
			bike.Upgrade = null;
			callback();
			return;
		}
		Coroutiner.StartCoroutine(new BelviniaTrainingRequests().FinishTrainingCoroutine(bike.Upgrade, Finished(bike, callback, errorCallback), Failed(errorCallback)));
	}

	public void SpeedUpUpgrade(BikeUpgradeData bike, Action callback, Action<Exception> errorCallback)
	{
		Coroutiner.StartCoroutine(new BelviniaTrainingRequests().SpeedUpTrainingCoroutine(bike.Upgrade, bike.Upgrade.UpgradePrice.BaseSpeedupPrice, Finished(bike, callback, errorCallback), Failed(errorCallback)));
	}

	private Action<ItemUpgradeTransaction> Finished(BikeUpgradeData bike, Action callback, Action<Exception> errorCallback)
	{
		return delegate(ItemUpgradeTransaction transaction) {
			bike.Levels[(int)bike.UpgradedPart] = SaveHelper.NumberFromLabel(bike.Upgrade.ItemLabel);
			upgradedBikes.Remove(bike.Upgrade.Id);
			bike.Upgrade = null;
			Save();
			Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, errorCallback);
		};
	}

	private Action<Exception> Failed(Action<Exception> errorCallback)
	{
		return BelviniaTrainingRequests.Failed(delegate { ReloadBikeUpgrades(); }, errorCallback);
	}

	#region Save / load

	private void LoadFromProfile()
	{
		bikes.Clear();
		upgradedBikes.Clear();
		Hashtable data = MiniJSON.JsonDecode(Singleton<PlayerProfile>.Instance.GetPropertyAsString(PROFILE_KEY) ?? "{}") as Hashtable;
		foreach (DictionaryEntry entry in (IDictionary)data["Levels"] ?? new Hashtable())
		{
			BikeUpgradeData bike = GetBike(int.Parse(entry.Key.ToString()));
			IList levels = (IList)entry.Value;
			for (int i = 0; i < levels.Count && i < bike.Levels.Length; i++)
			{
				bike.Levels[i] = Convert.ToInt32(levels[i]);
			}
		}
		foreach (DictionaryEntry entry in (IDictionary)data["Running"] ?? new Hashtable())
		{
			upgradedBikes[entry.Key.ToString()] = Convert.ToInt32(entry.Value);
		}
	}

	private void Save()
	{
		Hashtable levels = new Hashtable();
		foreach (BikeUpgradeData bike in bikes.Values)
		{
			levels[bike.CyclistId.ToString()] = new ArrayList(bike.Levels);
		}
		Hashtable data = new Hashtable();
		data["Levels"] = levels;
		data["Running"] = new Hashtable(upgradedBikes);
		Singleton<PlayerProfile>.Instance.SetProperty(PROFILE_KEY, MiniJSON.JsonEncode(data));
		Singleton<PlayerProfile>.Instance.UpdateProfile();
	}

	#endregion
}
