using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia.Entities;
using TdF.Player;
using UnityEngine;

/// <summary>
/// The training of the player's riders. Each training level of a league is an item (see TrainingStaticData); training a
/// rider is a Belvinia upgrade of his next level's item, started, sped up and finished through BelviniaTrainingRequests.
/// The riders' levels, and which rider each running upgrade trains, are kept in the profile.
/// </summary>
public class TrainingManager : Singleton<TrainingManager>
{
	public const string ITEM_PREFIX = "C_TrainConfig_";
	private const string PROFILE_KEY = "Trainings";

	/// <summary>By league (BRONZE first), then by level (level 1 first).</summary>
	public List<List<TrainingStaticData>> TrainingStaticDataList = new List<List<TrainingStaticData>>();
	public List<int> CyclistIdWithOngoingRequests = new List<int>();

	private List<TrainingState> currentTrainings = new List<TrainingState>();
	private Dictionary<int, int> levels = new Dictionary<int, int>();
	private Dictionary<string, int> trainedCyclists = new Dictionary<string, int>();

	public void LoadData(Action callback = null)
	{
		LoadFromProfile();
		Singleton<BelviniaManager>.Instance.LoadTrainingStaticData(ITEM_PREFIX, delegate(IList<Item> items) {
			TrainingStaticDataList = new List<List<TrainingStaticData>>();
			foreach (LeagueCategory league in new[] { LeagueCategory.BRONZE, LeagueCategory.SILVER, LeagueCategory.GOLD })
			{
				string prefix = ITEM_PREFIX + league + "_";
				TrainingStaticDataList.Add(items.Where(i => i.Label.StartsWith(prefix)).Select(i => new TrainingStaticData(i)).OrderBy(t => t.Benefits.CardLevel).ToList());
			}
			ReloadTrainings(callback);
		}, delegate(Exception ex) {
			Singleton<BelviniaManager>.Instance.HandleErrors(ex);
		});
	}

	/// <summary>Reads the running upgrades of the profile from the server; those of the trainings are the riders' trainings.</summary>
	public void ReloadTrainings(Action callback = null)
	{
		Coroutiner.StartCoroutine(new BelviniaTrainingRequests().GetRunningTrainingsCoroutine(delegate(IList<ItemUpgrade> upgrades) {
			currentTrainings = upgrades.Where(u => trainedCyclists.ContainsKey(u.Id)).Select(u => new TrainingState(trainedCyclists[u.Id], u)).ToList();
			if (callback != null)
			{
				callback();
			}
		}, delegate(Exception ex) {
			Singleton<BelviniaManager>.Instance.HandleErrors(ex);
		}));
	}

	#region Levels and benefits

	public int GetTrainingLevel(int cyclistId)
	{
		int level;
		return levels.TryGetValue(cyclistId, out level) ? level : 1;
	}

	private List<TrainingStaticData> GetLeagueLevels(LeagueCategory league)
	{
		int index = Math.Max(0, (int)league - 1);
		return index < TrainingStaticDataList.Count ? TrainingStaticDataList[index] : new List<TrainingStaticData>();
	}

	private TrainingStaticData GetLevelData(int cyclistId, int level)
	{
		CyclistStaticData cyclist = Singleton<GameDataManager>.Instance.CyclistsStaticDataList.Find(c => c.CyclistId == cyclistId);
		List<TrainingStaticData> leagueLevels = cyclist != null ? GetLeagueLevels(cyclist.LeagueLevel) : null;
		return leagueLevels != null && level >= 1 && level <= leagueLevels.Count ? leagueLevels[level - 1] : null;
	}

	private TrainingBenefits GetBenefits(int cyclistId, int level)
	{
		TrainingStaticData data = GetLevelData(cyclistId, level);
		return data != null ? data.Benefits : null;
	}

	public TrainingBenefits GetCurrentBenefitsForCyclist(int cyclistId)
	{
		return GetBenefits(cyclistId, GetTrainingLevel(cyclistId));
	}

	public TrainingBenefits GetNextLevelBenefitsForCyclist(int cyclistId)
	{
		return GetBenefits(cyclistId, GetTrainingLevel(cyclistId) + 1);
	}

	public TrainingBenefits GetPrevLevelBenefitsForCyclist(int cyclistId)
	{
		return GetBenefits(cyclistId, GetTrainingLevel(cyclistId) - 1);
	}

	public TrainingBenefits GetMaxLevelBenefitForLeague(LeagueCategory league)
	{
		List<TrainingStaticData> leagueLevels = GetLeagueLevels(league);
		return leagueLevels.Count > 0 ? leagueLevels[leagueLevels.Count - 1].Benefits : null;
	}

	public bool DoesCyclistHaveMaxLevel(int cyclistId, LeagueCategory league)
	{
		return GetTrainingLevel(cyclistId) >= GetLeagueLevels(league).Count;
	}

	/// <summary>A rider given with a training level (a pack, a promotion) keeps the higher of it and his own.</summary>
	public void SetHigherTrainingLevelAsDefaultForCyclist(int cyclistId, int trainingLevel, Item trainingItem, Action callback, Action<Exception> errorCallback)
	{
		levels[cyclistId] = Math.Max(GetTrainingLevel(cyclistId), trainingLevel);
		Save(callback, errorCallback);
	}

	#endregion

	#region Trainings under way

	public List<TrainingState> GetCurrentTrainings()
	{
		return currentTrainings;
	}

	public TrainingState GetCurrentTrainingOfCyclist(int cyclistId)
	{
		return currentTrainings.Find(t => t.CyclistId == cyclistId);
	}

	public int HowManyRidersUpgrading()
	{
		return currentTrainings.Count;
	}

	/// <summary>Not at his league's last level nor training, the next level's requirements met and its price affordable.</summary>
	public bool RequirementsForUpgradeMet(CyclistData cyclistData)
	{
		int cyclistId = cyclistData.StaticData.CyclistId;
		TrainingStaticData next = GetLevelData(cyclistId, GetTrainingLevel(cyclistId) + 1);
		return next != null && GetCurrentTrainingOfCyclist(cyclistId) == null
			&& Singleton<PlayerInventory>.Instance.SoftCurrencyAmount >= next.SoftCurrencyPrice
			&& UpgradeRequirementsListData.AreMet(Singleton<GameDataManager>.Instance.RiderUpgradeRequirementsList, GetTrainingLevel(cyclistId), cyclistData);
	}

	public void TrainCyclist(CyclistData cyclistData, Action callback, Action<Exception> errorCallback)
	{
		int cyclistId = cyclistData.StaticData.CyclistId;
		if (!RequirementsForUpgradeMet(cyclistData))
		{
			errorCallback(new InvalidOperationException("TrainingManager::TrainCyclist - the training of " + cyclistId + " can't start"));
			return;
		}
		CyclistIdWithOngoingRequests.Add(cyclistId);
		Item item = GetLevelData(cyclistId, GetTrainingLevel(cyclistId) + 1).Item;
		Coroutiner.StartCoroutine(new BelviniaTrainingRequests().StartTrainingCoroutine(item, delegate(ItemUpgrade upgrade) {
			CyclistIdWithOngoingRequests.Remove(cyclistId);
			trainedCyclists[upgrade.Id] = cyclistId;
			currentTrainings.Add(new TrainingState(cyclistId, upgrade));
			Save(null, null);
			Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, errorCallback);
		}, Failed(cyclistId, errorCallback)));
	}

	/// <summary>Ends a training whose time is over; the server refuses it before its end.</summary>
	public void FinishTraining(TrainingState training, Action callback, Action<Exception> errorCallback)
	{
		CyclistIdWithOngoingRequests.Add(training.CyclistId);
		Coroutiner.StartCoroutine(new BelviniaTrainingRequests().FinishTrainingCoroutine(training.Upgrade, Finished(training, callback, errorCallback), Failed(training.CyclistId, errorCallback)));
	}

	/// <summary>Ends a training at once for its speed-up price in hard currency (at most its base speed-up price, the server reckoning the time left).</summary>
	public void SpeedUpTraining(TrainingState training, Action callback, Action<Exception> errorCallback)
	{
		CyclistIdWithOngoingRequests.Add(training.CyclistId);
		Coroutiner.StartCoroutine(new BelviniaTrainingRequests().SpeedUpTrainingCoroutine(training.Upgrade, training.Upgrade.UpgradePrice.BaseSpeedupPrice, Finished(training, callback, errorCallback), Failed(training.CyclistId, errorCallback)));
	}

	private Action<ItemUpgradeTransaction> Finished(TrainingState training, Action callback, Action<Exception> errorCallback)
	{
		return delegate(ItemUpgradeTransaction transaction) {
			CyclistIdWithOngoingRequests.Remove(training.CyclistId);
			levels[training.CyclistId] = SaveHelper.NumberFromLabel(training.Upgrade.ItemLabel);
			trainedCyclists.Remove(training.Upgrade.Id);
			currentTrainings.RemoveAll(t => t.Upgrade.Id == training.Upgrade.Id);
			Save(null, null);
			Singleton<PlayerInventory>.Instance.LoadPlayerInventory(callback, errorCallback);
		};
	}

	private Action<Exception> Failed(int cyclistId, Action<Exception> errorCallback)
	{
		return BelviniaTrainingRequests.Failed(delegate {
			CyclistIdWithOngoingRequests.Remove(cyclistId);
			ReloadTrainings();
		}, errorCallback);
	}

	#endregion

	#region Save / load

	private void LoadFromProfile()
	{
		levels.Clear();
		trainedCyclists.Clear();
		Hashtable data = MiniJSON.JsonDecode(Singleton<PlayerProfile>.Instance.GetPropertyAsString(PROFILE_KEY) ?? "{}") as Hashtable;
		foreach (DictionaryEntry entry in (IDictionary)data["Levels"] ?? new Hashtable())
		{
			levels[int.Parse(entry.Key.ToString())] = Convert.ToInt32(entry.Value);
		}
		foreach (DictionaryEntry entry in (IDictionary)data["Running"] ?? new Hashtable())
		{
			trainedCyclists[entry.Key.ToString()] = Convert.ToInt32(entry.Value);
		}
	}

	private void Save(Action callback, Action<Exception> errorCallback)
	{
		Hashtable levelsData = new Hashtable();
		foreach (var pair in levels)
		{
			levelsData[pair.Key.ToString()] = pair.Value;
		}
		Hashtable data = new Hashtable();
		data["Levels"] = levelsData;
		data["Running"] = new Hashtable(trainedCyclists);
		Singleton<PlayerProfile>.Instance.SetProperty(PROFILE_KEY, MiniJSON.JsonEncode(data));
		Singleton<PlayerProfile>.Instance.UpdateProfile(callback, errorCallback);
	}

	#endregion
}
