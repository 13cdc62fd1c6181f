#define ENABLE_GA_BUSINES_EVENT_CLAN_GOAL

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TdF.FileManagement;
using TdF.Player;
using System.Linq;
using GameAnalyticsSDK;

using Selrolor.Belvinia;
using Selrolor.TdF;
using Selrolor.Belvinia.Entities;
namespace Selrolor.TdF
{
	/// <summary>
	/// Clan goal history.
	/// </summary>
	public class ClanGoalHistory
	{
		const int maxClanGoalHistoryEntriesToStore = 100;

		public List<ClanGoalData> History = new List<ClanGoalData>();

		public static int CurrentPlayerCurrentClanOverallFansCount = 0;

		public DateTime LastUpdateTime;
        
		public ClanGoalHistory()
		{

		}

		public void AddFansToCurrentClanGoal(int fans)
		{
			if (History != null && History.Count > 0)
			{
				var goalData = History.Find(g => g.CurrentSprintEndTime > ServerTime.Now);
				if (goalData != null)
				{
					goalData.AddFans(fans);
					Save(null, false);
				}
				else
				{
					Debug.LogWarning("ClanGoalHistory::AddFansToCurrentClanGoal - current goal is null!");
				}
			}
			else
			{
				Debug.LogWarning("ClanGoalHistory::AddFansToCurrentClanGoal - history is: " + (History != null ? History.Count.ToString() : "NULL"));
			}
		}

		public ClanGoalData GetClanGoalWhereThereIsSomethingToClaim()
		{
			if (History != null && History.Count > 0)
			{
				/// sort to get latest first
				List<ClanGoalData> sorted = History.OrderByDescending(g => g.CurrentSprintEndTime).ToList();
				for (int i = 0; i < sorted.Count; ++i )
				{
					if (sorted[i].IsGoalReached() && !sorted[i].RewardClaimed && !sorted[i].JoinedClanAfterGoalDefined)
					{
						return sorted[i];
					}
				}
			}
			return null;
		}

		public ClanGoalData GetCurrentClanGoal(List<Profile> clanMembersList)
		{
			ClanGoalData data = null;
			if (History != null && History.Count > 0)
			{
				data = History.Find(g => g.CurrentSprintEndTime > ServerTime.Now);
			}

			if (data == null)
			{
				DateTime goalFromTime = ServerTime.Now;

				/// round to mid or end of week
				if (History != null && History.Count > 0)
				{
					var sortedHistory = History.OrderByDescending(g => g.CurrentSprintEndTime).ToList();
					goalFromTime = sortedHistory[0].CurrentSprintEndTime;
				}

				DateTime midOrEndOfLastWeekGoal = ClanGoalData.GetCurrentClanGoalDate(GameDataManager.Instance.ClanRewardStaticDataList[0].ClanRewardLengthInMinutes, goalFromTime);
				midOrEndOfLastWeekGoal -= ClanGoalData.GetLengthAsTimeSpan(GameDataManager.Instance.ClanRewardStaticDataList[0].ClanRewardLengthInMinutes);

				/// exclude players that joined this week already
				DateTime clanJoinDate = PlayerProfile.Instance.GetClanJoinDate();
				bool excludePlayerFromClanDueToJoinTime = clanJoinDate > midOrEndOfLastWeekGoal;

				clanMembersList = ExludeKickedOutFromMembersList(clanMembersList, excludePlayerFromClanDueToJoinTime);
				List<int> allClanMembersSingleMatchFansStake = new List<int>();
				for (int i = 0; i < clanMembersList.Count; ++i)
				{
					int stake = BelviniaHeadToHeadManager.GetFansAtStakeInHeadToHeadMatchInLeague("Trainee");
					if (clanMembersList[i].Properties != null && ((IDictionary<string, object>)clanMembersList[i].Properties).ContainsKey("LeagueInternalName"))
					{
						stake = BelviniaHeadToHeadManager.GetFansAtStakeInHeadToHeadMatchInLeague(((IDictionary<string, object>)clanMembersList[i].Properties)["LeagueInternalName"].ToString());
					}
					allClanMembersSingleMatchFansStake.Add(stake);
				}

				data = SelectNewGoal(CurrentPlayerCurrentClanOverallFansCount, allClanMembersSingleMatchFansStake, goalFromTime, excludePlayerFromClanDueToJoinTime);

#if ENABLE_GA_BUSINES_EVENT_CLAN_GOAL
				GameAnalytics.NewDesignEvent("Club:ClubGoal:Defined");
#endif
			}
			return data;
		}

		List<Profile> ExludeKickedOutFromMembersList(List<Profile> clanMembersList, bool excludeCurrentPlayer)
		{
			List<string> kickedOuts = null;

			string kickedOutsRaw = string.Empty;
			for (int i = 0; i < clanMembersList.Count; ++i)
			{
				if (clanMembersList[i].Properties != null && ((IDictionary<string, object>)clanMembersList[i].Properties).ContainsKey("ClansKickedOutList"))
				{
					kickedOutsRaw += ((IDictionary<string, object>)clanMembersList[i].Properties)["ClansKickedOutList"].ToString();
					if (i + 1 < clanMembersList.Count)
					{
						kickedOutsRaw += ",";
					}
				}
			}
			kickedOuts = kickedOutsRaw.Split(',').ToList<string>();

			int lastIndex = clanMembersList.Count;
			for (int i = lastIndex - 1; i >= 0; --i)
			{
				if (kickedOuts.Contains(clanMembersList[i].Id))
				{
					Debug.Log("Removed member: " + clanMembersList[i].Name);
					clanMembersList.RemoveAt(i);
				}
			}

			if (excludeCurrentPlayer)
			{
				var playerProfile = clanMembersList.Find(pr => pr.Id.Equals(PlayerProfile.Instance.GetProfile().Id));
				if (playerProfile != null)
				{
					clanMembersList.Remove(playerProfile);
				}
			}
			
			return clanMembersList;
		}

		private ClanGoalData SelectNewGoal(int clanOverallFansCount, List<int> allClanMembersSingleMatchFansStake, DateTime lastClanGoalDate, bool excludeCurrentPlayerFromParticipating)
		{
			ClanRewardStaticData selectedRewardData = GameDataManager.Instance.ClanRewardStaticDataList[0];
			List<ClanRewardStaticData> reachableRewards = GameDataManager.Instance.ClanRewardStaticDataList.FindAll(r => r.RequiredClanFans <= clanOverallFansCount);
			if (reachableRewards != null && reachableRewards.Count > 0)
			{
				/// start looking for the highest fansToReach number
				selectedRewardData = reachableRewards.OrderByDescending(r => r.RequiredClanFans).ToList()[0];
			}

			ClanGoalData newGoalData = new ClanGoalData(selectedRewardData, lastClanGoalDate, allClanMembersSingleMatchFansStake, excludeCurrentPlayerFromParticipating);
			History.Add(newGoalData);
			Save(null, true);

			return newGoalData;
		}

		public void Save(Action callback, bool save = true)
		{
			PlayerProfile.Instance.SaveClanGoalHistory(callback, save);
		}
		#region Save/Load

		public string SaveToJSON()
		{
			return MiniJSON.JsonEncode(new Hashtable(SaveToJSONInternal(false)));
		}

		public Dictionary<string, object> SaveToJSONObject()
		{
			return SaveToJSONInternal(true);
		}

		public Dictionary<string, object> SaveToJSONInternal(bool asObject)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();

			if (History != null && History.Count > 0)
			{
				/// update time only on save
				LastUpdateTime = ServerTime.Now;
			}
			result.Add("ClanGD_UpdateTime", LastUpdateTime.ToString());

			for (int i = 0; i < History.Count; ++i)
			{
				if (asObject)
				{
					result.Add("ClanGD_" + i, History[i].SaveToJSONObject());
				}
				else
				{
					result.Add("ClanGD_" + i, History[i].SaveToJSON());
				}
			}
			return result;
		}

		public void LoadFromJSON(string json, List<Profile> membersProfiles, bool readingOtherPlayerData = false, bool savePlayerProfileIfNeeded = true)
		{
			if (json != null)
			{
				Hashtable hash = (Hashtable)MiniJSON.JsonDecode(json);
				if (hash != null)
				{
					LoadFromJSONInternal(hash, membersProfiles, readingOtherPlayerData, savePlayerProfileIfNeeded);
				}
			}
		}

		public void LoadFromJSONObject(object json, List<Profile> membersProfiles, bool readingOtherPlayerData = false, bool savePlayerProfileIfNeeded = true)
		{
			if (json != null && json is Dictionary<string, object>)
			{
				LoadFromJSONInternal(new Hashtable(json as Dictionary<string, object>), membersProfiles, readingOtherPlayerData, savePlayerProfileIfNeeded);
			}
		}

		private void LoadFromJSONInternal(Hashtable data, List<Profile> membersProfiles, bool readingOtherPlayerData = false, bool savePlayerProfileIfNeeded = true)
		{
			bool dataToBeSavedChanged = false;
			if (data != null)
			{
				if (data.ContainsKey("ClanGD_UpdateTime"))
				{
					LastUpdateTime = Helpers.DateTimeParseFromStringSavedAsUniversalTime(data["ClanGD_UpdateTime"].ToString());
				}

				History = new List<ClanGoalData>();
				for (int i = 0; i < maxClanGoalHistoryEntriesToStore; ++i)
				{
					var key = "ClanGD_" + i.ToString();
					if (data.ContainsKey(key))
					{
						ClanGoalData goalDataEntry = new ClanGoalData();
						if (data[key] is string)
						{
							goalDataEntry.LoadFromJSON(data[key].ToString());
						}
						else
						{
							goalDataEntry.LoadFromJSONObject(data[key]);
						}
						History.Add(goalDataEntry);
					}
					else
					{
						break;
					}
				}
			}

			List<ClanGoalData> previousHistory = new List<ClanGoalData>();
			if (History != null)
			{
				for (int i = 0; i < History.Count; ++i)
				{
					previousHistory.Add(History[i]);
				}
			}

			bool otherPlayerDataWasNewer = false;
			bool joinedClanAfterLastGoalTime = History == null || History.Count == 0;

			/// this loop should load clan data from any other member profile but if ones has newer data then takes that
			/// then checks against data that I have, if I have an older time but the same goal it is to be updated with goals from time other players data has
			if (membersProfiles != null)
			{
				CurrentPlayerCurrentClanOverallFansCount = 0;
				for (int i = 0; i < membersProfiles.Count; ++i)
				{
					Profile singleClanMemberProfile = membersProfiles[i];
					if (singleClanMemberProfile.Properties != null && ((IDictionary<string, object>)singleClanMemberProfile.Properties).ContainsKey("ClanData"))
					{
						object rawData = ((IDictionary<string, object>)singleClanMemberProfile.Properties)["ClanData"];
						if (rawData != null)
						{
							ClanGoalHistory rawGoalsFromAnotherPlayer = new ClanGoalHistory();
							if (rawData is string)
							{
								rawGoalsFromAnotherPlayer.LoadFromJSON(rawData.ToString(), null, true);
							}
							else
							{
								rawGoalsFromAnotherPlayer.LoadFromJSONObject(rawData, null, true);
							}
							if (rawGoalsFromAnotherPlayer.LastUpdateTime > LastUpdateTime)
							{
								/// this will only replace goals history if fans stored on other players one were added afterwaards
								History = rawGoalsFromAnotherPlayer.History;
								LastUpdateTime = rawGoalsFromAnotherPlayer.LastUpdateTime;
								otherPlayerDataWasNewer = true;
								dataToBeSavedChanged = true;
							}
						}
					}
					
					if (singleClanMemberProfile.Properties != null && ((IDictionary<string, object>)singleClanMemberProfile.Properties).ContainsKey("LeagueLevel"))
					{
						CurrentPlayerCurrentClanOverallFansCount += int.Parse(((IDictionary<string, object>)singleClanMemberProfile.Properties)["LeagueLevel"].ToString());
					}
				}
			}

			if (otherPlayerDataWasNewer && previousHistory != null && History != null)
			{
				/// update data from members profile with ones that I have, needed to not lose current fans added
				for (int i = 0; i < History.Count; ++i)
				{
					ClanGoalData datafound = previousHistory.Find(h => h.CurrentSprintEndTime.Equals(History[i].CurrentSprintEndTime));
					if (datafound != null)
					{
						History[i].GoalFansToReachPersonal = datafound.GoalFansToReachPersonal;
						History[i].CurrentFansThisSprintPersonal = datafound.CurrentFansThisSprintPersonal;
						History[i].RewardClaimed = datafound.RewardClaimed;
						History[i].JoinedClanAfterGoalDefined = datafound.JoinedClanAfterGoalDefined;
					}
					else
					{
						/// Update personal goal - was defined before we started using personal goals so for old ones we need to update it on load
						History[i].GoalFansToReachPersonal = BelviniaHeadToHeadManager.GetFansAtStakeInHeadToHeadMatchInLeague(PlayerProfile.Instance.GetLeagueInternalName()) * History[i].SelectedReward.PlayerFansGoalMultiplier;
						History[i].CurrentFansThisSprintPersonal = 0;
						History[i].RewardClaimed = false;
						History[i].JoinedClanAfterGoalDefined = joinedClanAfterLastGoalTime;
					}
				}
			}

			/// sync global, clan wide fans per each clan goal
			if (membersProfiles != null)
			{
				if (membersProfiles.Count > 0)
				{
					for (int j = 0; j < History.Count; ++j)
					{
						History[j].CurrentFansThisSprintWholeClan = 0;
					}
				}
				else
				{
					Debug.LogError("ClanGoalHistory::LoadFromJSON - when synchronizing clan goal data - clan member list is: " + (membersProfiles != null ? membersProfiles.Count.ToString() : "NULL"));
				}
				for (int i = 0; i < membersProfiles.Count; ++i)
				{
					Profile singleClanMemberProfile = membersProfiles[i];
					if (singleClanMemberProfile.Properties != null && ((IDictionary<string, object>)singleClanMemberProfile.Properties).ContainsKey("ClanData"))
					{
						object rawData = ((IDictionary<string, object>)singleClanMemberProfile.Properties)["ClanData"];
						if (rawData != null)
						{
							ClanGoalHistory rawGoalsFromAnotherPlayer = new ClanGoalHistory();
							if (rawData is string)
							{
								rawGoalsFromAnotherPlayer.LoadFromJSON(rawData.ToString(), null, true);
							}
							else
							{
								rawGoalsFromAnotherPlayer.LoadFromJSONObject(rawData, null, true);
							}

							/// just update global clan wide fans
							for (int j = 0; j < History.Count; ++j)
							{
								ClanGoalData datafound = rawGoalsFromAnotherPlayer.History.Find(h => h.CurrentSprintEndTime.Equals(History[j].CurrentSprintEndTime));
								if (datafound != null)
								{
									History[j].CurrentFansThisSprintWholeClan += datafound.CurrentFansThisSprintPersonal;
								}
							}
						}
					}
				}
			}

			/// remove old goals - after thirty days
			if (History != null && History.Count > 0)
			{
				int prevCount = History.Count;
				History = History.FindAll(h => h.CurrentSprintEndTime + new System.TimeSpan(30, 0, 0, 0) > ServerTime.Now).ToList();
				dataToBeSavedChanged = dataToBeSavedChanged || prevCount > History.Count;
			}

			if (!readingOtherPlayerData && dataToBeSavedChanged)
			{
				Save(null, savePlayerProfileIfNeeded);
			}
		}

		#endregion

		public void Reset()
		{
			History = new List<ClanGoalData>();
			LastUpdateTime = new DateTime(0);
		}
	}

}
