/*
 * Tracks progress on the conditions that decide when to ask the player to rate the app, and opens
 * the rating modal once one is met. Init or loading builds one RateAppConditionData per condition
 * type configured in GameDataManager; the Handle methods then bump counters from game events and
 * persist each change through PlayerProfile.SaveRateAppData. State round-trips either as a
 * MiniJSON string or as a dictionary, under a "Done" flag plus "RA_" + index keys.
 * ShowRateAppPopupIfNeeded reads every entry's LastTriggerTime, resets the conditions it finds met
 * and opens the modal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TdF.Player;
using UnityEngine;

namespace Selrolor.TdF
{
    public class RateAppHelper : Singleton<RateAppHelper>
    {
        /// <summary>
        /// Caps how many "RA_" keys are handled: loading probes RA_0 through RA_20 inclusive, and
        /// the save loop checks it to stop early.
        /// </summary>
        private const int MAX_CONDITIONS = 20; 

        /// <summary>
        /// Runtime progress, one entry per condition type after AddMissingConditions has run; order
        /// follows the saved RA_ indexes first, then any newly configured types appended at the
        /// end.
        /// </summary>
        public List<RateAppConditionData> ConditionsData = new List<RateAppConditionData>();
        /// <summary>
        /// Once set, only a call with debug true can open the popup; it is stored as "Done" = 1 or
        /// 0.
        /// </summary>
        public bool AppRatedDontShowAnymore = false;

        /// <summary>
        /// Drops all saved progress and rebuilds fresh entries from the configured conditions.
        /// </summary>
        public void Init()
        {
            AppRatedDontShowAnymore = false;
            ConditionsData = new List<RateAppConditionData>();

            AddMissingConditions();
        }

        //SAVE

        public string SaveToJSON()
        {
            // Each condition is encoded to its own JSON string here, so the result nests strings
            // inside the outer object.
            return MiniJSON.JsonEncode(new Hashtable(SaveToJSONInternal(false)));
        }

        public Dictionary<string, object> SaveToJSONObject()
        {
            return SaveToJSONInternal(true);
        }

        /// <summary>
        /// asObject picks the condition format, nested dictionaries or JSON strings, and
        /// LoadFromJSONInternal accepts either per key.
        /// </summary>
        public Dictionary<string, object> SaveToJSONInternal(bool asObject)
        {
            Dictionary<string, object> saveData = new Dictionary<string, object>();
            saveData.Add("Done", AppRatedDontShowAnymore ? 1 : 0);

            for (int i = 0; i < ConditionsData.Count; i++)
            {
                if (asObject)
                {
                    saveData.Add("RA_" + i, ConditionsData[i].SaveToJSONObject());
                }
                else
                {
                    saveData.Add("RA_" + i, ConditionsData[i].SaveToJSON());
                }

                if (i > MAX_CONDITIONS)
                {
                    break;
                }
            }

            return saveData;
        }

        //LOAD

        public void LoadFromJSON(string json)
        {
            if (json != null)
            {
                Hashtable data = (Hashtable)MiniJSON.JsonDecode(json);

                if (data != null)
                {
                    LoadFromJSONInternal(data);
                }
            }
        }

        public void LoadFromJSONObject(object json)
        {
            if (json != null && json is Dictionary<string, object>)
            {
                // Wraps the dictionary in a Hashtable so both load paths share
                // LoadFromJSONInternal.
                LoadFromJSONInternal(new Hashtable(json as Dictionary<string, object>));
            }
        }

        private void LoadFromJSONInternal(Hashtable data)
        {
            if (data == null)
            {
                return;
            }

            // Any stored value other than 1 counts as not rated.
            AppRatedDontShowAnymore = int.Parse(data["Done"].ToString()) == 1;

            if(ConditionsData == null)
            {
                ConditionsData = new List<RateAppConditionData>();
            }

            // Loading replaces all current progress rather than merging with it.
            ConditionsData.Clear();

            int i;

            for (i = 0; i <= MAX_CONDITIONS; i++)
            {
				string key = "RA_" + i;

				if (data.ContainsKey(key))
				{
                    if (i >= ConditionsData.Count)
                    {
                        // New entries start with null static data; they are expected to get their
                        // type from the loaded value.
                        ConditionsData.Add(new RateAppConditionData(null));
                    }

					// A string value comes from SaveToJSON, anything else from SaveToJSONObject.
					if (data[key] is string)
					{
						ConditionsData[i].LoadFromJSON((string)data[key]);
					}
					else
					{
						ConditionsData[i].LoadFromJSONObject(data[key]);
					}
				}
            }

            // Appends entries for condition types added to the configuration since the data was
            // saved, so they start from scratch.
            AddMissingConditions();
        }

        /// <summary>
        /// For each configured condition, appends a fresh entry only if no entry with non-null
        /// StaticData already has that ConditionType. Entries with null StaticData never count as
        /// matches, and if two configured conditions share a type, only the first gets an entry.
        /// </summary>
        private void AddMissingConditions()
        {
            if (ConditionsData == null)
            {
                ConditionsData = new List<RateAppConditionData>();
            }

            int i;

            RateAppConditionData conditionData;

            for (i = 0; i < Singleton<GameDataManager>.Instance.RateAppConditions.Count; i++)
            {
                conditionData = ConditionsData.Find(c => c.StaticData != null && c.StaticData.ConditionType == Singleton<GameDataManager>.Instance.RateAppConditions[i].ConditionType);

                if (conditionData == null)
                {
                    ConditionsData.Add(new RateAppConditionData(Singleton<GameDataManager>.Instance.RateAppConditions[i]));
                }
            }
        }

        /// <summary>
        /// A win raises both the total-wins and the wins-in-a-row counters; a loss sets only the
        /// in-row counter back to 0. For example, win, win, loss leaves the sum at 2 and the streak
        /// at 0.
        /// </summary>
        public void HandleGameplay(bool playerWon)
        {
            if (ConditionsData != null && ConditionsData.Count > 0)
            {
                RateAppConditionData conditionData;

                conditionData = ConditionsData.Find(c => c.StaticData.ConditionType == RateAppConditionType.GAMEPLAY_WIN_SUM);

                if (conditionData != null && playerWon)
                {
                    conditionData.CurrentConditionValue++;
					Singleton<PlayerProfile>.Instance.SaveRateAppData();
                }

                conditionData = ConditionsData.Find(c => c.StaticData.ConditionType == RateAppConditionType.GAMEPLAY_WIN_IN_ROW);

                if (conditionData != null)
                {
                    if (playerWon)
                    {
                        conditionData.CurrentConditionValue++;
                        Singleton<PlayerProfile>.Instance.SaveRateAppData();
                    }
                    else
                    {
                        conditionData.CurrentConditionValue = 0;
                        Singleton<PlayerProfile>.Instance.SaveRateAppData();
                    }
                }
            }
        }

        public void HandleCompetition()
        {
            if (ConditionsData != null && ConditionsData.Count > 0)
            {
                RateAppConditionData conditionData;

                conditionData = ConditionsData.Find(c => c.StaticData.ConditionType == RateAppConditionType.COMPETITION_FINISHED);

                if (conditionData != null)
                {
                    conditionData.CurrentConditionValue++;
					Singleton<PlayerProfile>.Instance.SaveRateAppData();
                }
            }
        }

        /// <summary>
        /// Only GOLD-league cyclists count. The popup check can run even when no entries exist, and
        /// it passes the same type twice, so no other condition can fire from it.
        /// </summary>
        public void HandleCyclist(LeagueCategory league, bool triggerPopupImmediately = false)
        {
            if (ConditionsData != null && ConditionsData.Count > 0)
            {
                RateAppConditionData conditionData;

                conditionData = ConditionsData.Find(c => c.StaticData.ConditionType == RateAppConditionType.GOLD_CYCLIST_RECEIVED);

                if (conditionData != null && league == LeagueCategory.GOLD)
                {
                    conditionData.CurrentConditionValue++;
					Singleton<PlayerProfile>.Instance.SaveRateAppData();
                }
            }

            if(triggerPopupImmediately)
            {
                ShowRateAppPopupIfNeeded(RateAppConditionType.GOLD_CYCLIST_RECEIVED, RateAppConditionType.GOLD_CYCLIST_RECEIVED);
            }
        }

        /// <summary>
        /// The popup check runs after the increment so this reward can trigger it at once; the save
        /// that follows records both the new count and any reset.
        /// </summary>
        public void HandleWheelOfFortune(bool hardCurrencyReceived)
        {
            if (ConditionsData != null && ConditionsData.Count > 0)
            {
                RateAppConditionData conditionData;

                conditionData = ConditionsData.Find(c => c.StaticData.ConditionType == RateAppConditionType.HARD_CURRENCY_RECEIVED);

                if (conditionData != null && hardCurrencyReceived == true)
                {
                    conditionData.CurrentConditionValue++;

					ShowRateAppPopupIfNeeded(RateAppConditionType.HARD_CURRENCY_RECEIVED, RateAppConditionType.HARD_CURRENCY_RECEIVED);

					Singleton<PlayerProfile>.Instance.SaveRateAppData();
                }
            }
        }

        public void ShowRateAppPopupIfNeeded(RateAppConditionType conditionToCheck, RateAppConditionType additionalConditionToCheck, bool debug = false)
        {
            // Nothing happens at all during the mandatory tutorial, not even the save at the end.
            if (!TutorialController.IsMandatoryTutorialInProgress())
            {
                RateAppConditionData conditionData;
                DateTime latestLastTriggerTime;
                bool conditionMet;

                if (!AppRatedDontShowAnymore || debug)
                {
                    // Floor value: with no later trigger time on any entry, this fixed date is
                    // what IsConditionMet receives.
                    latestLastTriggerTime = new DateTime(2000, 1, 1);

                    // Scans every condition, not just the checked ones, so the most recent trigger
                    // of any condition is used for all of them.
                    for (int i = 0; i < ConditionsData.Count; i++)
                    {
                        if (ConditionsData[i].LastTriggerTime > latestLastTriggerTime)
                        {
                            latestLastTriggerTime = ConditionsData[i].LastTriggerTime;
                        }
                    }

                    conditionMet = false;

                    for (int i = 0; i < ConditionsData.Count; i++)
                    {
                        conditionData = ConditionsData[i];

                        // Two types can be tested in one call; callers that need only one pass it
                        // in both places.
                        if (conditionData.StaticData.ConditionType == conditionToCheck || conditionData.StaticData.ConditionType == additionalConditionToCheck)
                        {
                            if (conditionData.IsConditionMet(latestLastTriggerTime, true))
                            {
                                // The reset runs per met condition, so when both checked types are
                                // met, both are reset even though the modal opens once.
                                conditionData.Reset();
                                conditionMet = true;
                            }
                        }
                    }

                    // debug opens the modal even when no condition is met and
                    // AppRatedDontShowAnymore is set.
                    if (conditionMet || debug)
                    {
                        (ScreenManager.Instance as TDFScreenManager).RateAppModal.Open(null);
                    }

                    // Saves even when nothing was met, as long as the tutorial and rated checks
                    // passed.
                    Singleton<PlayerProfile>.Instance.SaveRateAppData();
                }
            }
        }
    }
}
