/*
 * Keeps a client-side copy of the player's server inventory, a collection of label-to-count pairs,
 * and sorts it into typed lists and "current best" slot items. LoadPlayerInventory fetches the
 * inventory in a coroutine, and NewInventoryReceived then replaces the collection, rebuilds the
 * lists, removes extra training-slot items and hooks clan event handlers. AddItems and RemoveItems
 * send a modification order tagged with an idempotency id, then reload the inventory before
 * calling the caller back. The purchase methods choose the first price the player can pay, buy
 * through ShopManager and reload afterwards. Several getters read playerInventory directly, so
 * they need a completed load first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Selrolor.TdF;
using Selrolor.Social.Clans;
using UnityEngine;
using Selrolor.Belvinia;
using TdF.ResourcesManagement;
using TdF.Shop;

namespace TdF.Player
{
	public class PlayerInventory : Singleton<PlayerInventory>
	{
		/// <summary>
		/// Rebuilt on every load from labels containing "I_Cyclist_", added with an as cast to
		/// CyclistItem.
		/// </summary>
		private List<CyclistItem> ownedCyclists = new List<CyclistItem>();
		
		public List<int> BoughtCyclistsIds
		{
			// Builds a new list on every call, so changing the result does not touch
			// ownedCyclists.
			get { return ownedCyclists.Select(x => x.CyclistId).ToList(); }
		}

		/// <summary>
		/// Catalogue entries for each bike part type the loaded inventory had a key for; the counts
		/// themselves stay in playerInventory. Each list is cleared and refilled on every load.
		/// </summary>
		public List<BikePartItem> PlayerBikePartsFrames = new List<BikePartItem>();
		public List<BikePartItem> PlayerBikePartsHandlebars = new List<BikePartItem>();
		public List<BikePartItem> PlayerBikePartsPedals = new List<BikePartItem>();
		public List<BikePartItem> PlayerBikePartsShifters = new List<BikePartItem>();
		public List<BikePartItem> PlayerBikePartsWheels = new List<BikePartItem>();

		/// <summary>
		/// The server's label-to-count collection. It is null until the first successful load and
		/// is replaced as a whole on each load.
		/// </summary>
		private ItemsCollection playerInventory;

		private List<UpgradeSlotStaticData> ownedUpgradeSlots = new List<UpgradeSlotStaticData>();
		private List<MechanicStaticData> ownedMechanics = new List<MechanicStaticData>();
		public List<BikeSlotStaticData> ownedBikeSlots = new List<BikeSlotStaticData>();
		public List<BoosterItem> OwnedBoosters = new List<BoosterItem>();
		
		/// <summary>
		/// The training-slot item with the largest "slots" property seen so far. Loads do not reset
		/// it, so it only moves to items with more slots.
		/// </summary>
		private InventoryItem currentTrainingSlots;
		private InventoryItem currentTeamSlot;
		
		/// <summary>
		/// Set when a load finds "C_SOFT" (or "C_HARD" for hardCurrency); until then the amount
		/// getters return 0 and any code that reads .label on it throws.
		/// </summary>
		private InventoryItem softCurrency;
		private InventoryItem hardCurrency;

		public int SoftCurrencyAmount
		{
			// With "C_SOFT" stored as 250 this returns 250. Convert.ToInt32 throws
			// OverflowException for stored counts above int.MaxValue.
			get { return (softCurrency != null) && playerInventory.ContainsKey(softCurrency.label) ? Convert.ToInt32(playerInventory[softCurrency.label]) : 0; }
		}

		public int HardCurrencyAmount
		{
			get { return (hardCurrency != null) && playerInventory.ContainsKey(hardCurrency.label) ? Convert.ToInt32(playerInventory[hardCurrency.label]) : 0; }
		}
		
		public int ChancesTimeRanking
		{
			// A missing fixed label reads as 0 chances; the same applies to the two getters below.
			get { return playerInventory.ContainsKey("CHANCE_LV_T") ? Convert.ToInt32(playerInventory["CHANCE_LV_T"]) : 0; }
		}

		public int ChancesSprintRanking
		{
			get { return playerInventory.ContainsKey("CHANCE_LV_S") ? Convert.ToInt32(playerInventory["CHANCE_LV_S"]) : 0; }
		}

		public int ChancesMountainRanking
		{
			get { return playerInventory.ContainsKey("CHANCE_LV_M") ? Convert.ToInt32(playerInventory["CHANCE_LV_M"]) : 0; }
		}

		/// <summary>
		/// Uses the current profile id. On success NewInventoryReceived replaces all cached state
		/// and calls onSuccess, possibly only after a follow-up removal; on failure the error is
		/// logged and passed to onFail.
		/// </summary>
		public void LoadPlayerInventory(Action onSuccess, Action<Exception> onFail)
		{
			Coroutiner.StartCoroutine(this.GetPlayerInventoryInternal(Singleton<PlayerProfile>.Instance.GetProfile().Id,
			                                                          delegate(ItemsCollection inventory) {
				NewInventoryReceived(inventory, onSuccess);
			}, delegate(Exception ex) {
				InventoryReceiveFailed(ex, onFail);
			}));
		}

		/// <summary>
		/// A successful request with a null result reports a generic exception only when
		/// errorCallback is given. A failed request goes to BelviniaManager.HandleErrors together
		/// with errorCallback.
		/// </summary>
		private IEnumerator GetPlayerInventoryInternal(String profileId, Action<ItemsCollection> callback, Action<Exception> errorCallback)
		{
			var request = Registry.InventoryRequestFactory.PrepareGetInventoryRequest(profileId);
			
			yield return request.Send();

			if (request.IsSuccessful)
			{
				if (request.Result != null)
				{
					callback(request.Result.Items);
				}
				else if (errorCallback != null)
				{
					errorCallback(new Exception("Get inventory problem"));
				}
			}
			else
			{
				Singleton<BelviniaManager>.Instance.HandleErrors(request.Error, errorCallback);
			}
		}

		public ItemsCollection GetInventory()
		{
			// Only asserts; it still returns null when nothing has been loaded.
			Helpers.AssertError(playerInventory != null, "PlayerInventory::GetInventory - Inventory not loaded, returning null!");

			return playerInventory;
		}

		/// <summary>
		/// The item bought is the list entry whose index equals the current slot count, so a player
		/// with 2 slots buys entry 2, the third one. If no upgrade is available, nothing happens
		/// and neither callback runs.
		/// </summary>
		public void UpgradeTrainingSlots(Action onSuccess, Action<Exception> onFail)
		{
			if (IsTrainingSlotUpgradeAvailable())
			{
				List<InventoryItem> whatToShow = ItemDatabase.Instance.GetTrainingSlotsList();
				
				InventoryItem toBuy = whatToShow[GetTrainingSlotsNumber()];
				
				// Null when no price is affordable; it is passed to BuyItem as it is.
				Price conditions = this.GetFirstAffordablePrice(toBuy);
				
				ShopManager.Instance.BuyItem(toBuy, conditions, delegate {
					
					// Reloading makes the new slot item, and therefore the new slot count, visible
					// to the getters.
					PlayerInventory.Instance.LoadPlayerInventory(onSuccess, onFail);
				}, onFail);
			}
		}

		public static int RequiredXPLevelForClubs() 
		{
			return Singleton<GameDataManager>.Instance.LevelStaticData.LevelRequiredForClubs;
		}

		public static int RequiredXPLevelForOneOnOne() 
		{
			return Singleton<GameDataManager>.Instance.LevelStaticData.LevelRequiredForOneOnOne;
		}

		public static int RequiredXPLevelForStaff() 
		{
			return Singleton<GameDataManager>.Instance.LevelStaticData.LevelRequiredForStaff;
		}

		public static bool AreClubsAvailable() 
		{
			// A feature opens when the player's level reaches the required level. With a
			// requirement of 5, level 5 is enough.
			return Singleton<GameDataManager>.Instance.PlayerStateData.Level >= RequiredXPLevelForClubs();
		}

		public static bool IsOneOneOneAvailable()
		{
			return Singleton<GameDataManager>.Instance.PlayerStateData.Level >= RequiredXPLevelForOneOnOne();
		}

		public static bool IsStaffAvailable()
		{
			return Singleton<GameDataManager>.Instance.PlayerStateData.Level >= RequiredXPLevelForStaff();
		}

		#region Teamslots

		/// <summary>
		/// The next slot is the entry at index LastUnlockedTeamSlot(), so a player with 2 slots
		/// checks entry 2. Returns false when no entry is left or none of its prices is affordable.
		/// </summary>
		public bool IsNextTeamSlotAffordable()
		{
			List<InventoryItem> teamSlotsItems = ItemDatabase.Instance.GetTeamSlotsList();
			int lastTeamSlot = LastUnlockedTeamSlot();
			if (teamSlotsItems.Count > lastTeamSlot)
			{
				InventoryItem teamSlotItem = teamSlotsItems[lastTeamSlot];
				Price conditions = this.GetFirstAffordablePrice(teamSlotItem);

				if (conditions != null)
				{
					return true;
				}
			}
			return false;
		}
		
		public void BuyNextTeamSlot(Action onSuccess, Action<Exception> onFail)
		{
			BuyTeamSlot(LastUnlockedTeamSlot(), onSuccess, onFail);
		}

		/// <summary>
		/// index selects the catalogue entry directly. The shop's callbacks run later, but the
		/// analytics below are sent as soon as the purchase starts.
		/// </summary>
		public void BuyTeamSlot(int index, Action onSuccess, Action<Exception> onFail)
		{
			List<InventoryItem> teamSlotsItems = ItemDatabase.Instance.GetTeamSlotsList();
			InventoryItem teamSlotItem = teamSlotsItems[index];
			Price conditions = this.GetFirstAffordablePrice(teamSlotItem);

			ShopManager.Instance.BuyItem(teamSlotItem, conditions, delegate
			{					
				PlayerInventory.Instance.LoadPlayerInventory(onSuccess, onFail);
			}, onFail);
			
			// log analytics event
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TeamSets:Teamset_"+(index+1)+"_Bought");
			if (conditions != null)
			{
				// Reports the first currency key of the price with underscores removed ("C_SOFT"
				// becomes "CSOFT") and its first amount, falling back to "UNDEFINED" and 0.
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, (conditions.Keys.Count > 0 ? conditions.Keys.First().Replace("_", string.Empty) : "UNDEFINED" ), (int)(conditions.Values.Count > 0 ? conditions.Values.First() : 0), "TeamSlot", "TeamSlotUnlock");
				// A second sink event tagged "AfterIAP" is sent when IAPManager's
				// LastIAPMade30MinsAgoIngame returns true.
				if(IAPManager.Instance.LastIAPMade30MinsAgoIngame())
					GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, (conditions.Keys.Count > 0 ? conditions.Keys.First().Replace("_", string.Empty) : "UNDEFINED" ), (int)(conditions.Values.Count > 0 ? conditions.Values.First() : 0), "AfterIAP", "TeamSlot");
			}
		}

		#endregion

		public int GetLastUnlockedBikeUpgradeSlotIndex()
		{
			// Subtracts one from the highest Number to get an index, so a highest Number of 3
			// gives 2. Enumerable.Max throws InvalidOperationException on an empty list.
			return ownedBikeSlots.Max(bs => bs.Number) - 1;
		}

		public int GetLastUnlockedMechanicSlotIndex()
		{
			return ownedMechanics.Max(m => m.Number) - 1;
		}

		public int GetAmountOfUnlockedUpgradeSlots()
		{
			// Counts the upgrade-slot items found by the last load.
			return ownedUpgradeSlots != null ? ownedUpgradeSlots.Count : 1;
		}

		public bool HasEnoughtBikePartsForUpgrade(BikeUpgradeItem upgrade)
		{
			// Compares the held count of parts with the upgrade's type and level against the count
			// the upgrade needs to start.
			return GetAmountOfBikeParts(upgrade.Type, upgrade.Level) >= upgrade.UpgradeStartPriceBikePartCount;
		}

		public int GetAmountOfBikeParts(BikePartType type, int level)
		{
			// Finds the catalogue entry of that level among the owned kinds, then reads its count
			// from playerInventory; it returns 0 when there is no entry. An unknown type makes
			// GetBikePartsList return null, so Find throws.
			BikePartItem bpItem = GetBikePartsList(type).Find(i => i.Level == level);
			
			if (bpItem != null)
				return GetAmountOfItemsPlayerHas(bpItem.belviniaItem);
			else
				return 0;
		}

		public bool EverHadBikePartOfTypeAndLevel(BikePartType type, int level)
		{
			// True whenever the last load listed a key for that part, whatever its count.
			BikePartItem bpItem = GetBikePartsList(type).Find(i => i.Level == level);
			if (bpItem != null)
				return true;
			else
				return false;
		}

		public List<BikePartItem> GetBikePartsList(BikePartType type)
		{
			switch (type)
			{
			case BikePartType.PEDAL:
				return PlayerBikePartsPedals;
			case BikePartType.WHEEL:
				return PlayerBikePartsWheels;
			case BikePartType.HANDLEBAR:
				return PlayerBikePartsHandlebars;
			case BikePartType.FRAME:
				return PlayerBikePartsFrames;
			case BikePartType.SHIFTER:
				return PlayerBikePartsShifters;
			default:
				return null;
			}
		}

		#region Removing items

		/// <summary>
		/// Strips zero-count entries from the caller's collection in place. An empty result calls
		/// back true at once and sends no request. Otherwise a successful removal is followed by a
		/// reload, and the callback runs only after that reload.
		/// </summary>
		public void RemoveItems(ItemsCollection items, Action<bool> callback, Action<Exception> errorCallback = null, string idempotencyId = null) 
		{
			if (idempotencyId == null) {
				idempotencyId = Helpers.GenerateIdempotencyId();
			}

			items = RemoveZeroQuantityElements(items);

			if (items != null && items.Count > 0) {
				Coroutiner.StartCoroutine(
					this.RemoveItemsFromInventoryInternal(
						items, 
						Singleton<PlayerProfile>.Instance.GetProfile().Id,
						idempotencyId,
						delegate(bool success) {
							LoadPlayerInventory(() => {
								if (callback != null) {
									callback(success);
								}
							}, errorCallback);
						}, 
						errorCallback)
					);
			} else if (callback != null) {
				callback(true);
			}
		}

		/// <summary>
		/// Keys are collected first and removed afterwards because removing entries while
		/// enumerating would invalidate the enumerator. The same instance is returned.
		/// </summary>
		private ItemsCollection RemoveZeroQuantityElements(ItemsCollection items)
		{
			List<string> toRemove = new List<string>();

			foreach (var item in items) {
				if (item.Value == 0) {
					toRemove.Add(item.Key);
				}
			}

			for (int i = 0; i < toRemove.Count; i++) {
				items.Remove(toRemove[i]);
			}

			return items;
		}

		/// <summary>
		/// The request is built inside try/catch and sent outside it, because C# forbids yield
		/// return inside a try block that has a catch. If building fails, request stays null and
		/// nothing is sent.
		/// </summary>
		private IEnumerator RemoveItemsFromInventoryInternal(ItemsCollection itemsCollection, String profileId, string idempotencyId, Action<bool> callback, Action<Exception> errorCallback)
		{
			IRequest<Selrolor.Belvinia.Entities.Inventory> request = null;
			try {
				ModificationOrder modificationOrder = new ModificationOrder()
				{
					ProfileId = profileId,
					IdempotencyId = idempotencyId,
					ToRemove = itemsCollection
				};

				request = Registry.InventoryRequestFactory.PrepareModifyInventoryRequest(modificationOrder);
			}
			catch (Exception ex) {
				if (errorCallback != null)
				{
					errorCallback(ex);
				}
				Singleton<BelviniaManager>.Instance.HandleErrors(ex);
			}

			if (request != null) {
				yield return request.Send();

				if (request.IsSuccessful) {
					if (request.Result != null) {
						callback(true);
					} else if (errorCallback != null) {
						errorCallback(new Exception("Remove from inventory problem"));
					}
				} else {
					Singleton<BelviniaManager>.Instance.HandleErrors(request.Error, errorCallback);
				}
			}
		}

		/// <summary>
		/// Casting a negative int to uint wraps, so -1 becomes 4294967295.
		/// </summary>
		public void RemoveCurrencies(int softCurrencyAmount, int hardCurrencyAmount, Action<bool> callback)
		{
			RemoveCurrencies((uint)softCurrencyAmount, (uint)hardCurrencyAmount, callback);
		}

		/// <summary>
		/// Only positive amounts are put into the order. When both are zero nothing happens and the
		/// callback is never called. Errors are given null handlers, so a failed removal never
		/// reaches callback.
		/// </summary>
		public void RemoveCurrencies(uint softCurrencyAmount, uint hardCurrencyAmount, Action<bool> callback)
		{
			if (softCurrencyAmount > 0 || hardCurrencyAmount > 0) {
				ItemsCollection items = new ItemsCollection();

				if (softCurrencyAmount > 0) {
					items.Add(softCurrency.label, softCurrencyAmount);
				}
				if (hardCurrencyAmount > 0) {
					items.Add(hardCurrency.label, hardCurrencyAmount);
				}

				RemoveItems(items, delegate(bool success) {
					// This reload is a second one, after the reload RemoveItems already made; the
					// callback always receives true.
					Singleton<PlayerInventory>.Instance.LoadPlayerInventory((() => {
						if (callback != null) {
							callback(true);
						}
					}), null);
					}, null, null);
				}
		}

		#endregion

		#region Adding items

		/// <summary>
		/// Both currencies are always added, and zero amounts are stripped later by AddItems.
		/// softCurrency and hardCurrency must already be loaded.
		/// </summary>
		public void AddCurrencies(int softCurrencyAmount, int hardCurrencyAmount, Action<bool> callback, Action<Exception> errorCallback = null, string idempotencyId = null)
		{
			ItemsCollection itemsCollection = new ItemsCollection();

			itemsCollection.Add(softCurrency.label, (uint)softCurrencyAmount);
			itemsCollection.Add(hardCurrency.label, (uint)hardCurrencyAmount);	

			AddItems(itemsCollection, callback, errorCallback, idempotencyId);
		}

		/// <summary>
		/// Same flow as RemoveItems, with one difference: a PreconditionFailedException is treated
		/// as success, so the inventory is reloaded and callback(true) runs.
		/// </summary>
		public void AddItems(ItemsCollection items, Action<bool> callback, Action<Exception> errorCallback = null, string idempotencyId = null) 
		{
			if (idempotencyId == null) {
				idempotencyId = Helpers.GenerateIdempotencyId();
			}

			items = RemoveZeroQuantityElements(items);

			if (items != null && items.Count > 0) {
				Coroutiner.StartCoroutine(
					this.AddItemsToInventoryInternal(
						items,
						Singleton<PlayerProfile>.Instance.GetProfile().Id,
						idempotencyId, 
						delegate(bool success) {
							if (success) {
								LoadPlayerInventory(() => {
									if (callback != null) {
										callback(success);
									}
								}, errorCallback);
							} else {
								Debug.LogError("[PlayerInventory] Unknown reason of failing adding items for player");
								Singleton<BelviniaManager>.Instance.HandleErrors(new Exception("[PlayerInventory] Unknown reason of failing adding items for player"), errorCallback);
							}
						}, 
						delegate(Exception ex){
							Debug.LogError("[PlayerInventory] Fail to add items: " + ex.Message);
							if (ex is PreconditionFailedException) {
								LoadPlayerInventory(() => {
									if (callback != null) {
										callback(true);
									}
								}, errorCallback);
							} else {
								Singleton<BelviniaManager>.Instance.HandleErrors(ex, errorCallback);
							}
						}
						)
			     );
				// Daily tasks are checked right after the request starts, before the server
				// confirms the addition.
				GameDataManager.Instance.DailyTasksOfPlayer.CheckItemsGivenForSoftAndBikePartsTasks(items);
			} else if (callback != null) {
				callback(true);
			}
		}
		
		/// <summary>
		/// Built like RemoveItemsFromInventoryInternal, but the order fills ToAdd instead of
		/// ToRemove.
		/// </summary>
		private IEnumerator AddItemsToInventoryInternal(ItemsCollection itemsCollection, String profileId, string idempotencyId, Action<bool> callback, Action<Exception> errorCallback)
		{
			IRequest<Selrolor.Belvinia.Entities.Inventory> request = null;
			try {
				ModificationOrder modificationOrder = new ModificationOrder()
				{
					ProfileId = profileId, 
					IdempotencyId = idempotencyId,
					ToAdd = itemsCollection
				};

				request = Registry.InventoryRequestFactory.PrepareModifyInventoryRequest(modificationOrder);
			} catch (Exception ex) {
				if (errorCallback != null)
				{
					errorCallback(ex);
				}
				Singleton<BelviniaManager>.Instance.HandleErrors(ex);
			}

			if (request != null) {
				yield return request.Send();

				if (request.IsSuccessful) {
					if (request.Result != null) {
						callback(true);
					}
					else if (errorCallback != null)
					{
						errorCallback(new Exception("Add to inventory problem"));
					}
				}
				else
				{
					Singleton<BelviniaManager>.Instance.HandleErrors(request.Error, errorCallback);
				}
			}
		}

		#endregion

		/// <summary>
		/// Clears and rebuilds the lists, but keeps softCurrency, hardCurrency,
		/// currentTrainingSlots and currentTeamSlot from earlier loads. Labels are matched in order
		/// with Contains, so the first matching branch wins. Known items that match no branch are
		/// ignored, and labels missing from ItemDatabase are logged.
		/// </summary>
		private void NewInventoryReceived(ItemsCollection inventory, Action onSuccess)
		{
			playerInventory = inventory;
			ownedCyclists.Clear();
			ownedMechanics.Clear();
			ownedUpgradeSlots.Clear();
			OwnedBoosters.Clear();
			ownedBikeSlots.Clear();
			PlayerBikePartsFrames.Clear();
			PlayerBikePartsHandlebars.Clear();
			PlayerBikePartsPedals.Clear();
			PlayerBikePartsShifters.Clear();
			PlayerBikePartsWheels.Clear();
			
			ItemsCollection unknownItems = new ItemsCollection();

			Helpers.AssertError(playerInventory != null, "PlayerInventory::NewInventoryReceived - playerInventory in NULL!");

			foreach (KeyValuePair<string, uint> pair in playerInventory) {
				InventoryItem item = ItemDatabase.Instance.GetItem(pair.Key);
				
				if (item != null) {
					if (item.label.Equals("C_SOFT")) {
						softCurrency = item;
					} else if (item.label.Equals("C_HARD")) {
						hardCurrency = item;
					} else if (item.label.Contains("I_Cyclist_")) {
						ownedCyclists.Add(item as CyclistItem);
					} else if (item.label.Contains("TrainingSlots_")) {
						// Each training-slot label is recorded with a quantity of 1. If the player
						// holds items with 2 and 3 slots, the 3-slot item becomes current and one
						// 2-slot item is later removed.
						int slots = Convert.ToInt32(item.belviniaItem.Properties["slots"]);
						int currentSlots = currentTrainingSlots != null ? Convert.ToInt32(currentTrainingSlots.belviniaItem.Properties["slots"]) : 0;
						if (currentSlots < slots) {
							currentTrainingSlots = item;
						}
						if (!unknownItems.ContainsKey(item.label)) {
							unknownItems.Add(item.label, 1);
						}
						else {
							unknownItems[item.label]++;
						}
					} else if (item.label.Contains("TeamSlot_")) {
						// Team slots only track the item with the most slots; nothing is removed
						// for them.
						int slots = Convert.ToInt32(item.belviniaItem.Properties["slots"]);
						int currentSlots = currentTeamSlot != null ? Convert.ToInt32(currentTeamSlot.belviniaItem.Properties["slots"]) : 0;
						if (currentSlots < slots) {
							currentTeamSlot = item;
						}
					} else if (item.label.Contains("C_TrainConfig")) {
						continue;
					} else if (item.label.Contains("UpgradeSlot_")) {
						ownedUpgradeSlots.Add(new UpgradeSlotStaticData(item.belviniaItem));
					} else if (item.label.Contains("Booster_")) {
						OwnedBoosters.Add(new BoosterItem(item.belviniaItem));
					} else if (item.label.Contains("Mechanic_")) {
						ownedMechanics.Add(new MechanicStaticData(item.belviniaItem));
					} else if (item.label.Contains("BikeSlot_")) {
						ownedBikeSlots.Add(new BikeSlotStaticData(item.belviniaItem));
					} else if (item is BikePartItem) {
						BikePartItem bikePartItem = item as BikePartItem;
						switch (bikePartItem.Type) {
							case BikePartType.FRAME:
								PlayerBikePartsFrames.Add(bikePartItem);
								break;
							case BikePartType.HANDLEBAR:
								PlayerBikePartsHandlebars.Add(bikePartItem);
								break;
							case BikePartType.PEDAL:
								PlayerBikePartsPedals.Add(bikePartItem);
								break;
							case BikePartType.SHIFTER:
								PlayerBikePartsShifters.Add(bikePartItem);
								break;
							case BikePartType.WHEEL:
								PlayerBikePartsWheels.Add(bikePartItem);
								break;
						}
					}
				}
				else if (pair.Key != null && pair.Key != string.Empty)
					Debug.LogError("[PlayerInventory] Fail to load item: "+pair.Key + ", value: " + pair.Value);

			}

			KeyValuePair <string,uint>[] pairsArray = unknownItems.ToArray();
			for (int i = 0; i < pairsArray.Length; ++i)  {
				// The loop runs only when a training-slot item was seen, and seeing one also sets
				// currentTrainingSlots. The kept item is taken out of the removal set.
				if (pairsArray[i].Key == currentTrainingSlots.label) { // delete currentTrainingSlots from slots to remove
					unknownItems.Remove(pairsArray[i].Key);
				}
			}

			// onSuccess waits for the removal and the reload that follows it. That reload finds
			// only the kept item, so onSuccess runs once. If the removal fails, onSuccess never
			// runs, because no error handler is passed.
			if (unknownItems.Count > 0 ) {
				RemoveItems(
					unknownItems, 
					delegate(bool res){
						if (onSuccess != null) {
							onSuccess();
						}
					}, 
					null,
					null
				);
			}
			else if (onSuccess != null) {
				onSuccess();
			}

			// Subscribing only when the delegate is null stops repeated loads from adding the same
			// handler again. It also means nothing is added if another subscriber is already
			// attached.
			if (CreateClan.RemoveClanCreationCostFromTheCurrentPlayer == null) {
				CreateClan.RemoveClanCreationCostFromTheCurrentPlayer += RemoveCurrencies;
			}

			if (CreateClan.ClanCreationCallback == null) {
				CreateClan.ClanCreationCallback += ResetClanGoalHistory;
			}

			if (ClanDetailController.OnJoinedNewClan == null) {
				ClanDetailController.OnJoinedNewClan += ResetClanGoalHistory;
			}
		}

		/// <summary>
		/// Stamps the clan join date with server time. When a goal history exists, it is reset and
		/// saved, and the clan goal UI is refreshed after the save; otherwise the UI is refreshed
		/// at once.
		/// </summary>
		private void ResetClanGoalHistory()
		{
			Singleton<PlayerProfile>.Instance.SetClanJoinDate(ServerTime.Now);
			if(Singleton<PlayerProfile>.Instance.ClanGoalHistory != null){
				Singleton<PlayerProfile>.Instance.ClanGoalHistory.Reset();
				Singleton<PlayerProfile>.Instance.ClanGoalHistory.Save(() => { (ScreenManager.Instance as TDFScreenManager).topUI.RefreshClanGoal(); });
			}
			else
				(ScreenManager.Instance as TDFScreenManager).topUI.RefreshClanGoal();

			//Analytics user has created or joined a new clan
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Club:Start");

			Singleton<FacebookManager>.Instance.LogFacebookEvent("ClubStart");
		}

		private void InventoryReceiveFailed(Exception ex, Action<Exception> onFail)
		{
			Debug.LogError("[PlayerInventory] InventoryReceiveFailed. ex:" + ex.Message);

			if (onFail != null)
			{
				onFail(ex);
			}
		}

		/// <summary>
		/// Returns 0 before any training-slot item has been seen.
		/// </summary>
		public int GetTrainingSlotsNumber()
		{
			if (currentTrainingSlots == null)
				return 0;
			
			return Convert.ToInt32(currentTrainingSlots.belviniaItem.Properties["slots"]);
		}
		
		public List<CyclistItem> GetOwnedCyclists()
		{
			return ownedCyclists;
		}
		
		public CyclistItem GetOwnedCyclist(int id)
		{
			return ownedCyclists.Find(x => x.CyclistId == id);
		}

		/// <summary>
		/// Looks up every key in ItemDatabase and compares references, so the cost grows with the
		/// size of the inventory.
		/// </summary>
		public bool ContainsItem(InventoryItem _item)
		{
			foreach (KeyValuePair<string, uint> pair in playerInventory) {
				InventoryItem item = ItemDatabase.Instance.GetItem(pair.Key);
				
				if (item == _item) {
					return true;
				}
			}
			return false;
		}

		public bool IsTrainingSlotUpgradeAvailable()
		{
			List<InventoryItem> whatToShow = ItemDatabase.Instance.GetTrainingSlotsList();
			
			int slots = GetTrainingSlotsNumber();
			
			// An upgrade is available when any catalogue entry offers more slots than the player
			// has now.
			bool isHaveToBuyNewSlots = whatToShow.Any(e => Convert.ToInt32(e.belviniaItem.Properties["slots"]) > slots);
			
			if (isHaveToBuyNewSlots) {
				return true;
			}		
			return false;
		}

		public int LastUnlockedTeamSlot()
		{
			// The slot count of the best team slot, which is also the index of the next slot to
			// buy.
			return currentTeamSlot != null ? Convert.ToInt32(currentTeamSlot.belviniaItem.Properties["slots"]) : 0;
		}

		public bool HasEnoughResourcesForPrice(Price price)
		{
			// Every key in the price must be present and cover its cost, so an empty price returns
			// true. With a price of C_SOFT 100 and a balance of 80, the result is false.
			foreach (KeyValuePair<string, uint> cost in price) {
				if (playerInventory.ContainsKey(cost.Key) == false)
					return false;

				if (playerInventory.ContainsKey(cost.Key) && Convert.ToInt32(playerInventory[cost.Key]) < Convert.ToInt32(cost.Value))
					return false;
			}

			return true;
		}

		public bool CanPlayerAffordItem(InventoryItem item)
		{
			// An item counts as affordable when any one of its alternative prices can be paid.
			foreach(var price in item.Prices)
			{
				if(HasEnoughResourcesForPrice(price))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The order of Prices decides which currency is spent. Returns null when no price can be
		/// paid.
		/// </summary>
		public Price GetFirstAffordablePrice(InventoryItem item){
			foreach(var price in item.Prices){
				if(Singleton<PlayerInventory>.Instance.HasEnoughResourcesForPrice(price))	// check if the player have enough resources to spend
				{
					return price;
				}
			}
			return null;
		}

		public int GetAmountOfItemsPlayerHas(Item item)
		{
			// A null item or a missing label gives 0.
			if (item != null && playerInventory.ContainsKey(item.Label))
				return Convert.ToInt32(playerInventory[item.Label]);

			return 0;
		}

		public int GetAmountOfItemsPlayerHas(string itemLabel)
		{
			if (!String.IsNullOrEmpty(itemLabel) && playerInventory.ContainsKey(itemLabel))
				return Convert.ToInt32(playerInventory[itemLabel]);
			
			return 0;
		}
	}
}
