/*
 * Singleton that manages the player's boosters. It notifies registered listeners, consumes single
 * boosters, clears them from the three selection slots, merges booster rewards into item
 * collections, sells boosters, and picks reward boosters. A purchase adds the items first and
 * charges hard currency afterwards; if the charge fails, the added items are removed again.
 * Booster items are matched to a BoosterType through ItemDatabase's booster list, taking the first
 * match.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TdF.ResourcesManagement;
using Selrolor.Belvinia.Entities;
using TdF.Player;
using GameAnalyticsSDK;

namespace Selrolor.TdF
{
    public class BoostersManager : Singleton<BoostersManager>
    {
        /// <summary>
        /// AddListener skips listeners already present, so each listener is notified at most once
        /// per change.
        /// </summary>
        private List<BoosterListener> listenersList = new List<BoosterListener>();

        public BoostersManager()
        {

        }

        public void OnBoosterChanged()
        {
            for (int i = 0; i < listenersList.Count; i++)
            {
                listenersList[i].OnBoosterChange();
            }
        }

        public void AddListener(BoosterListener listener)
        {
            if (listenersList.Contains (listener) == false)
            {
                listenersList.Add (listener);
            }
        }

        public void RemoveListener (BoosterListener listener)
        {
            if (listenersList.Contains (listener))
            {
                listenersList.Remove (listener);
            }
        }

        public void RemoveBoosterItem(BoosterType boosterType)
        {
            BoosterItem itemToRemove = ItemDatabase.Instance.GetBoosterItemsList().Find (b => b.BoosterType == boosterType);
            if (itemToRemove != null)
            {
                int playerHasRemoveItemCount = PlayerInventory.Instance.GetAmountOfItemsPlayerHas (itemToRemove.label);
                // With a count of 1, the booster is deselected and the last one removed. With more
                // than 1, one is removed and it stays selected. With 0, it is only deselected. In
                // every case the usage analytics and the used count are still recorded.
                if (playerHasRemoveItemCount <= 1)
                {
                    UnsellectBooster(boosterType);
                }
                if (playerHasRemoveItemCount >= 1)
                {
                    ItemsCollection itemsCollection = new ItemsCollection();
                    itemsCollection.Add(itemToRemove.label, 1);
                    PlayerInventory.Instance.RemoveItems(itemsCollection, null, null);
                }

                GameAnalytics.NewDesignEvent("Gameplay:Boosters:Used-" + boosterType.ToString());

                PlayerProfile.Instance.SetBoostersUsedCount();
            }
        }

        public void UnsellectBooster(BoosterType boosterType)
        {
            // Selection slots are numbered 1 to 3. Every slot holding this type is cleared, not
            // only the first.
            for (int i = 1; i <= 3; i++)
            {
                BoosterType boosterComparer = PlayerProfile.Instance.GetSelectedBooster(i);
                if (boosterType == boosterComparer)
                {
                    PlayerProfile.Instance.SetSelectedBooster(i, BoosterType.NONE);
                }
            }
        }

        public ItemsCollection GiveBoosters_AddToCollection(List<BoosterRewardData> list, ItemsCollection collection)
        {
            // A null or empty list returns the collection unchanged, which may be null.
            if (list != null && list.Count > 0)
            {
                if (collection == null)
                {
                    collection = new ItemsCollection();
                }

                for (int i = 0; i < list.Count; i++)
                {
                    BoosterItem item = ItemDatabase.Instance.GetBoosterItemsList().Find(b => b.BoosterType == list[i].BoosterType);
                    if (item != null)
                    {
                        // Entries of the same type are merged. For example, quantities 2 and 3 for
                        // one booster give 5.
                        if (collection.ContainsKey(item.label))
                        {
                            collection[item.label] = collection[item.label] + (uint)list[i].Quantity;
                        }
                        else
                        {
                            collection.Add(item.label, (uint)list[i].Quantity);
                        }
                    }
                }
            }

            return collection;
        }

        public void GiveBoosters (BoosterType boosterType, int amount, int hardCurrencyPriceToPay, Action successCallback, Action<Exception> errorCallback)
        {
            ItemsCollection itemsCollection = new ItemsCollection();
            BoosterItem item = ItemDatabase.Instance.GetBoosterItemsList ().Find (b => b.BoosterType == boosterType);

			// This only checks the balance up front. The actual charge happens after the items are
			// added.
			if (hardCurrencyPriceToPay <= PlayerInventory.Instance.HardCurrencyAmount)
            {
            	if (item != null)
            	{
                    itemsCollection.Add (item.label, (uint)amount);
                    PlayerInventory.Instance.AddItems (itemsCollection, (bool success) => {
                        // Final step of every purchase that reached the inventory. On success it
                        // refreshes the UI, logs analytics and calls successCallback. On failure
                        // it undoes the item grant if one happened and reports the error. Both
                        // branches then notify listeners.
                        System.Action<bool> pricePayed = (bool ok) => {
                            if (ok)
                            {
                                ((TDFScreenManager)ScreenManager.Instance).topUI.refresh();
								((TeamManagmentScreen)((TDFScreenManager)ScreenManager.Instance).TeamManagment).Refresh();

								Helpers.ShowWaitingPopup(false);

                                // A zero price marks the purchase as a promotion. For example, a
                                // price of 0 gives "Boosters:BoughtPROMO:" followed by the type.
                                GameAnalytics.NewDesignEvent("Boosters:Bought" + (hardCurrencyPriceToPay > 0 ? string.Empty : "PROMO") + ":" + boosterType.ToString());

                                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "C_HARD".Replace("_", string.Empty),
                                    hardCurrencyPriceToPay, "Boosters", "Bought" + (hardCurrencyPriceToPay > 0 ? string.Empty : "PROMO") + "_" + amount + "_" + boosterType);

                                if (successCallback != null)
                                {
                                    successCallback();
                                }
                            }
                            else
                            {
                                if (success)
                                {
                                    // Removes items only if AddItems had succeeded, since nothing
                                    // was granted otherwise.
                                    PlayerInventory.Instance.RemoveItems(itemsCollection, null, null);
                                }
                                Debug.LogError ("BuyBoostersError - with payment");
                                ((TDFScreenManager)ScreenManager.Instance).topUI.refresh();
								((TeamManagmentScreen)((TDFScreenManager)ScreenManager.Instance).TeamManagment).Refresh();

								Helpers.ShowWaitingPopup(false);
								((TDFScreenManager)ScreenManager.Instance).ShowServerErrorPopup();

                                if (errorCallback != null)
                                {
                                    errorCallback(null);
                                }
                            }

                            BoostersManager.Instance.OnBoosterChanged();
                        };

                        // A failed grant goes straight to failure with nothing to undo. A positive
                        // price is charged next. A free purchase succeeds right away.
                        if (!success)
                        {
                            pricePayed(false);
                        }
                        else if (hardCurrencyPriceToPay > 0)
                        {
                            PlayerInventory.Instance.RemoveCurrencies(0, hardCurrencyPriceToPay, (bool success2) => {
                                pricePayed(success2);
                            });
                        }
                        else
                        {
                            pricePayed(true);
                        }
                    },
                        (Exception ex) =>
                        {
                            Debug.LogError ("BuyBoostersError: " + (ex != null ? ex.ToString () : "(exception is null)"));
                            ((TDFScreenManager)ScreenManager.Instance).topUI.refresh();
							((TeamManagmentScreen)((TDFScreenManager)ScreenManager.Instance).TeamManagment).Refresh();

							Helpers.ShowWaitingPopup(false);
							((TDFScreenManager)ScreenManager.Instance).ShowServerErrorPopup();

                            if (errorCallback != null)
                            {
                                errorCallback(ex);
                            }
                        });
                }
				else if (errorCallback != null)
				{
					// An unknown booster type reaches the caller only as an exception naming the
					// type.
					errorCallback(new Exception("No such booster: " + boosterType.ToString()));
				}
            }
            else
            {
                // Without enough hard currency, the not-enough-cash modal is shown and neither
                // callback is invoked.
                Helpers.ShowWaitingPopup(false);
                ScreenManager.Instance.NotEnoughCashModal.SetModalType(NotEnoughCashModalController.CashModalType.CASH, true);
                ScreenManager.Instance.OpenInteractiveElement(ScreenManager.Instance.NotEnoughCashModal);
            }
        }

        /// <summary>
        /// Takes active boosters in list order, one of each, until amountToSelect entries exist.
        /// The shortfall is then spread round-robin. For example, 3 active boosters and an amount
        /// of 7 give quantities 3, 2, 2.
        /// </summary>
        public List<BoosterRewardData> SelectNeededBoosters(int amountToSelect)
        {
            List<BoosterRewardData> list = new List<BoosterRewardData>();

            List<BoosterStaticData> allBoosters = GameDataManager.Instance.BoostersDataList;

            int counterCurrent = 0;

            for (int i = 0; i < allBoosters.Count; i++)
            {
                if (allBoosters[i].Active == true)
                {
                    list.Add(new BoosterRewardData(allBoosters[i].BoosterType, 1));

                    counterCurrent++;
                }

                if (counterCurrent >= amountToSelect)
                {
                    break;
                }
            }

            int counter = 0;

            while(counterCurrent < amountToSelect)
            {
                // Wraps back to the first entry once every entry has received one extra.
                if (counter >= list.Count)
                {
                    counter = 0;
                }

                list[counter].Quantity++;

                counterCurrent++;
                counter++;
            }

            return list;
        }

        /// <summary>
        /// Sums the inventory count of every owned booster entry.
        /// </summary>
        public int GetTotalAmountOfBoosters()
        {
            int result = 0;

            if (PlayerInventory.Instance.OwnedBoosters != null)
            {
                for (int i = 0; i < PlayerInventory.Instance.OwnedBoosters.Count; i++)
                {
                    result += PlayerInventory.Instance.GetAmountOfItemsPlayerHas(PlayerInventory.Instance.OwnedBoosters[i].label);
                }
            }

            return result;
        }
    }
}
