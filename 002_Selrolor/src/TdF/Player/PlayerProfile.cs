using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Selrolor.TdF;
using UnityEngine;

namespace TdF.Player
{
	/// <summary>
	/// Holds the player's Belvinia profile; every piece of player data is kept as one of its properties
	/// (JSON text or a plain value) and written back with an update of the profile.
	/// </summary>
	public class PlayerProfile : Singleton<PlayerProfile>
	{
		public const string PLAYER_STATE_KEY = "PlayerState";
		public const string TEAM_RATING_KEY = "TeamRating";
		public const string BIKE_LEVEL_KEY = "BikeLevel";
		private const string MULTIPLAYER_STATE_KEY = "MultiplayerState";
		private const string TUTORIAL_STATE_KEY = "TutorialState";
		private const string CLAN_DATA_KEY = "ClanData";
		private const string DAILY_TASKS_KEY = "DailyTasks";
		private const string RATE_APP_KEY = "RateApp";
		private const string DAILY_REWARD_KEY = "DailyReward";
		private const string PLAYER_BEHAVIOUR_KEY = "PlayerBehaviour";
		private const string PROMOTION_HISTORY_KEY = "PromotionHistory";
		private const string PURCHASE_HISTORY_KEY = "PurchaseHistory";
		private const string SEASON_NUMBER_KEY = "SeasonNumber";
		private const string SEASON_COMPETITION_KEY = "SeasonCompetitionId";
		private const string BOUGHT_JERSEYS_KEY = "BoughtJerseys";
		private const string TUTORIAL_STEP_KEY = "TutorialStep";
		private const string TUTORIAL_FINISH_KEY = "TutorialFinishTicks";
		private const string CLAN_JOIN_DATE_KEY = "ClanJoinDate";
		private const string ANALYTICS_DAY_KEY = "AnalyticsDay";
		private const string STEP_PREFIX = "Step_";

		private const string BOOSTERS_USED_COUNTER = "BoostersUsed";
		private const string SHOW_STAMINA_OFFER_FOR_ADS_KEY = "ShowStaminaOfferForAds";
		private const string MANDATORY_ADS_COUNTER = "MandatoryAdsWatched";
		private const string ADS_COUNTER = "AdsWatched";
		private const string DAILY_TASKS_COUNTER = "DailyTasksFinished";

		private const int TUTORIAL_GLOWING_HOURS = 24;

		private Profile profile;
		private bool updating;
		private List<KeyValuePair<Action, Action<Exception>>> pendingUpdates = new List<KeyValuePair<Action, Action<Exception>>>();

		public PlayerStateData PlayerStateData { get; private set; }
		public MultiplayerStateData MultiplayerStateData { get; private set; }
		public TdF.Tutorial.TutorialStateData TutorialState { get; private set; }
		public ClanGoalHistory ClanGoalHistory { get; private set; }
		public PlayerDailyTasks PlayerDailyTasks { get; private set; }
		public PromotionHistory PromotionHistory { get; private set; }
		public PurchaseHistory PurchaseHistory { get; private set; }
		public PlayerProgress PlayerProgress { get; private set; }

		public bool ShowSeasonEndPopup;

		/// <summary>
		/// Finds the profile of the session's account, or creates it on the first start. Run it (as a coroutine) after the
		/// session is created and before GameDataManager.LoadDynamicData.
		/// </summary>
		public IEnumerator LoadProfile(Action onSuccess = null, Action<Exception> onFail = null)
		{
			var getRequest = Registry.ProfileRequestFactory.PrepareGetProfilesRequest(Registry.SessionProvider.Session.AccountId);
			yield return getRequest.Send();

			if (!getRequest.IsSuccessful)
			{
				Fail(getRequest.Error, onFail);
				yield break;
			}

			if (getRequest.Result != null && getRequest.Result.Count > 0)
			{
				SetProfile(getRequest.Result[0]);
			}
			else
			{
				var createRequest = Registry.ProfileRequestFactory.PrepareCreateProfileRequest(new Profile {
					Properties = new Dictionary<string, object>()
				});
				yield return createRequest.Send();

				if (!createRequest.IsSuccessful)
				{
					Fail(createRequest.Error, onFail);
					yield break;
				}
				SetProfile(createRequest.Result);
			}

			if (onSuccess != null)
			{
				onSuccess();
			}
		}

		private void SetProfile(Profile loaded)
		{
			profile = loaded;
			if (profile.Properties == null)
			{
				profile.Properties = new Dictionary<string, object>();
			}
			// Other players see the team's name in the rankings.
			if (!profile.Properties.ContainsKey(TEAM_NAME_KEY))
			{
				profile.Properties[TEAM_NAME_KEY] = UniqueTeamName;
			}
			// The clans and the clan market read it as the profile's name.
			if (string.IsNullOrEmpty(profile.Name))
			{
				profile.Name = UniqueTeamName;
			}
			PlayerProgress = new PlayerProgress();
		}

		private void Fail(Exception ex, Action<Exception> onFail)
		{
			Debug.LogError("[PlayerProfile] " + (ex != null ? ex.Message : "unknown error"));
			if (onFail != null)
			{
				onFail(ex);
			}
		}

		public Profile GetProfile()
		{
			return profile;
		}

		#region Properties

		public string GetPropertyAsString(string key)
		{
			object value;
			if (profile != null && profile.Properties.TryGetValue(key, out value) && value != null)
			{
				return value.ToString();
			}
			return null;
		}

		public int GetPropertyAsInt(string key, int defaultValue)
		{
			object value;
			if (profile != null && profile.Properties.TryGetValue(key, out value) && value != null)
			{
				return Convert.ToInt32(value);
			}
			return defaultValue;
		}

		private long GetPropertyAsLong(string key, long defaultValue)
		{
			object value;
			if (profile != null && profile.Properties.TryGetValue(key, out value) && value != null)
			{
				return Convert.ToInt64(value);
			}
			return defaultValue;
		}

		public void SetProperty(string key, int value)
		{
			profile.Properties[key] = value;
		}

		public void SetProperty(string key, string value)
		{
			profile.Properties[key] = value;
		}

		/// <summary>Writes the profile's properties back to the server; the writes go one after the other, each with the latest properties.</summary>
		public void UpdateProfile(Action onSuccess = null, Action<Exception> onFail = null)
		{
			pendingUpdates.Add(new KeyValuePair<Action, Action<Exception>>(onSuccess, onFail));
			if (!updating)
			{
				Coroutiner.StartCoroutine(UpdateProfileInternal());
			}
		}

		private IEnumerator UpdateProfileInternal()
		{
			updating = true;
			while (pendingUpdates.Count > 0)
			{
				var callbacks = new List<KeyValuePair<Action, Action<Exception>>>(pendingUpdates);
				pendingUpdates.Clear();
				var request = Registry.ProfileRequestFactory.PrepareUpdateProfileRequest(profile.Id, new Profile {
					Name = profile.Name,
					Properties = new Dictionary<string, object>(profile.Properties)
				});
				yield return request.Send();

				foreach (var callback in callbacks)
				{
					if (request.IsSuccessful)
					{
						if (callback.Key != null)
						{
							callback.Key();
						}
					}
					else
					{
						Singleton<BelviniaManager>.Instance.HandleErrors(request.Error, callback.Value);
					}
				}
			}
			updating = false;
		}

		private void SaveJSON(string key, string json, Action callback, bool save)
		{
			profile.Properties[key] = json;
			if (save)
			{
				UpdateProfile(callback, delegate(Exception ex) {
					if (callback != null)
					{
						callback();
					}
				});
			}
			else if (callback != null)
			{
				callback();
			}
		}

		#endregion

		#region Load / save of the player's data

		public void LoadPlayerStateData(bool resetData)
		{
			PlayerStateData = new PlayerStateData();
			if (!resetData)
			{
				PlayerStateData.LoadFromJSON(GetPropertyAsString(PLAYER_STATE_KEY));
			}
		}

		public void SavePlayerStateData(Action callback = null, bool save = true)
		{
			SavePlayerStateData(callback, save, delegate(Exception ex) {
				if (callback != null)
				{
					callback();
				}
			}, false);
		}

		/// <summary>
		/// Saves the player's data (and the multiplayer state with it), with the best team's rating and bike level that his
		/// head-to-head rivals read; onFail is called if the server refuses.
		/// </summary>
		public void SavePlayerStateData(Action callback, bool save, Action<Exception> onFail, bool saveMultiplayerStateData)
		{
			if (saveMultiplayerStateData)
			{
				SaveMultiplayerStateData(null, false);
			}
			PlayerStateData.ShouldBeSaved = false;
			profile.Properties[PLAYER_STATE_KEY] = PlayerStateData.SaveToJSON();
			profile.Properties[TEAM_RATING_KEY] = PlayerStateData.GetBestTeamLevel();
			profile.Properties[BIKE_LEVEL_KEY] = PlayerStateData.GetBestTeamBikeLevel();
			if (save)
			{
				UpdateProfile(callback, onFail);
			}
			else if (callback != null)
			{
				callback();
			}
		}

		public void LoadMultiplayerStateData(bool resetData)
		{
			MultiplayerStateData = new MultiplayerStateData();
			if (!resetData)
			{
				MultiplayerStateData.LoadFromJSON(GetPropertyAsString(MULTIPLAYER_STATE_KEY));
			}
		}

		public void SaveMultiplayerStateData(Action callback, bool save)
		{
			SaveJSON(MULTIPLAYER_STATE_KEY, MultiplayerStateData.SaveToJSON(), callback, save);
		}

		public void LoadTutorialStateData(bool resetData)
		{
			TutorialState = new TdF.Tutorial.TutorialStateData();
			if (!resetData)
			{
				TutorialState.LoadFromJSON(GetPropertyAsString(TUTORIAL_STATE_KEY));
			}
		}

		public void SaveTutorialStateData(Action callback, bool save)
		{
			TutorialState.ShouldBeSaved = false;
			TutorialState.Timestamp = ServerTime.Now.Ticks.ToString();
			SaveJSON(TUTORIAL_STATE_KEY, TutorialState.SaveToJSON(), callback, save);
		}

		public void LoadClanGoalHistory(bool resetData, List<Profile> clanMembersProfiles)
		{
			ClanGoalHistory = new ClanGoalHistory();
			if (!resetData)
			{
				// A player who never saved his clan data still takes the clan members' goals.
				ClanGoalHistory.LoadFromJSON(GetPropertyAsString(CLAN_DATA_KEY) ?? "{}", clanMembersProfiles);
			}
		}

		public void SaveClanGoalHistory(Action callback, bool save)
		{
			SaveJSON(CLAN_DATA_KEY, ClanGoalHistory.SaveToJSON(), callback, save);
		}

		public void LoadPlayerDailyTasksStateData(bool resetData)
		{
			PlayerDailyTasks = new PlayerDailyTasks();
			if (!resetData)
			{
				PlayerDailyTasks.LoadFromJSON(GetPropertyAsString(DAILY_TASKS_KEY));
			}
		}

		public void SavePlayerDailyTasksStateData(Action callback, bool save)
		{
			SaveJSON(DAILY_TASKS_KEY, PlayerDailyTasks.SaveToJSON(), callback, save);
		}

		public void LoadRateAppData()
		{
			Singleton<RateAppHelper>.Instance.Init();
			Singleton<RateAppHelper>.Instance.LoadFromJSON(GetPropertyAsString(RATE_APP_KEY));
		}

		public void SaveRateAppData(bool save = true)
		{
			SaveJSON(RATE_APP_KEY, Singleton<RateAppHelper>.Instance.SaveToJSON(), null, save);
		}

		public void LoadDailyRewardData()
		{
			Singleton<ServiceLocator>.Instance.DailyReward.LoadFromJSON(GetPropertyAsString(DAILY_REWARD_KEY));
		}

		public void SaveDailyRewardData(bool save = true)
		{
			SaveJSON(DAILY_REWARD_KEY, Singleton<ServiceLocator>.Instance.DailyReward.SaveToJSON(), null, save);
		}

		public void LoadPlayerBehaviourData()
		{
			Singleton<ServiceLocator>.Instance.PlayerBehaviour.LoadFromJSON(GetPropertyAsString(PLAYER_BEHAVIOUR_KEY));
		}

		public void SavePlayerBehaviourData(bool save = true)
		{
			SaveJSON(PLAYER_BEHAVIOUR_KEY, Singleton<ServiceLocator>.Instance.PlayerBehaviour.SaveToJSON(), null, save);
		}

		public void LoadPromotionHistoryData()
		{
			PromotionHistory = new PromotionHistory();
			PromotionHistory.LoadFromJSON(GetPropertyAsString(PROMOTION_HISTORY_KEY));
		}

		public void SavePromotionHistoryData(bool save = true)
		{
			SaveJSON(PROMOTION_HISTORY_KEY, PromotionHistory.SaveToJSON(), null, save);
		}

		public void LoadPurchaseHistoryData()
		{
			PurchaseHistory = new PurchaseHistory();
			PurchaseHistory.LoadFromJSON(GetPropertyAsString(PURCHASE_HISTORY_KEY));
		}

		public void SavePurchaseHistoryData(bool save = true)
		{
			SaveJSON(PURCHASE_HISTORY_KEY, PurchaseHistory.SaveToJSON(), null, save);
		}

		#endregion

		#region Season

		public int GetSeasonNumber()
		{
			return GetPropertyAsInt(SEASON_NUMBER_KEY, 1);
		}

		public void SetSeasonNumber(int season)
		{
			SetProperty(SEASON_NUMBER_KEY, season);
			UpdateProfile();
		}

		/// <summary>The competition the player's season is at; the first one of the career on a fresh profile.</summary>
		public int GetSeasonCurrentCompetitionId()
		{
			List<CompetitionStaticData> competitions = Singleton<GameDataManager>.Instance.CareerStaticData.Competitions;
			int first = competitions.Count > 0 ? competitions.OrderBy(c => c.Order).First().CompetitionId : -1;
			return GetPropertyAsInt(SEASON_COMPETITION_KEY, first);
		}

		public void SetSeasonCurrentCompetitionId(int competitionId)
		{
			SetProperty(SEASON_COMPETITION_KEY, competitionId);
			UpdateProfile();
		}

		public int GetNumberOfDaysFromProfileCreation()
		{
			DateTime created = profile.Created.HasValue ? profile.Created.Value : ServerTime.Now;
			return Math.Max(0, (ServerTime.Now - created).Days);
		}

		#endregion

		#region Team name

		private const string TEAM_NAME_KEY = "UniqueTeamName";
		private const string TEAM_NAME_CHANGED_KEY = "TeamNameChanged";

		/// <summary>The name other players see; until the player names his team, one made from his profile's id.</summary>
		public string UniqueTeamName
		{
			get { return GetPropertyAsString(TEAM_NAME_KEY) ?? "Team " + profile.Id.Substring(0, Math.Min(6, profile.Id.Length)).ToUpperInvariant(); }
		}

		/// <summary>The team can be renamed once.</summary>
		public bool WasNameChanged()
		{
			return GetPropertyAsInt(TEAM_NAME_CHANGED_KEY, 0) == 1;
		}

		public void SetUniqueTeamName(string teamName, Action onSuccess, Action<Exception> onFail)
		{
			SetProperty(TEAM_NAME_KEY, teamName);
			SetProperty(TEAM_NAME_CHANGED_KEY, 1);
			profile.Name = teamName;
			UpdateProfile(onSuccess, onFail);
		}

		#endregion

		#region Jerseys

		public List<int> GetBoughtJerseysIds()
		{
			string raw = GetPropertyAsString(BOUGHT_JERSEYS_KEY);
			if (string.IsNullOrEmpty(raw))
			{
				return new List<int>();
			}
			return raw.Split(',').Select(s => int.Parse(s)).ToList();
		}

		public void SetBoughtJerseysIds(List<int> jerseysIds, bool save)
		{
			SetProperty(BOUGHT_JERSEYS_KEY, string.Join(",", jerseysIds.Select(id => id.ToString()).ToArray()));
			if (save)
			{
				UpdateProfile();
			}
		}

		#endregion

		#region Tutorial

		public int GetTutorialStep()
		{
			return GetPropertyAsInt(TUTORIAL_STEP_KEY, 0);
		}

		/// <summary>The mandatory tutorial goes to that step; reaching its end keeps the time, for the hub's glows after it.</summary>
		public void SetTutorialStep(int step, bool save = true)
		{
			SetProperty(TUTORIAL_STEP_KEY, step);
			if (step >= (int)GlobalTutorialStep.FINISHED && GetTutorialFinishTicks() == 0)
			{
				SetProperty(TUTORIAL_FINISH_KEY, ServerTime.Now.Ticks.ToString());
			}
			if (save)
			{
				UpdateProfile();
			}
		}

		public long GetTutorialFinishTicks()
		{
			return GetPropertyAsLong(TUTORIAL_FINISH_KEY, 0);
		}

		/// <summary>The hub's guiding glows stay on for a day after the mandatory tutorial.</summary>
		public bool ShouldTutorialGlowingBeShown()
		{
			long finishTicks = GetTutorialFinishTicks();
			return finishTicks > 0 && ServerTime.Now.Ticks < finishTicks + TimeSpan.FromHours(TUTORIAL_GLOWING_HOURS).Ticks;
		}

		/// <summary>Marks a one-time step of the player's funnel (e.g. "StoreEnter") and reports it the first time.</summary>
		public void SetStepDone(string step)
		{
			if (GetPropertyAsInt(STEP_PREFIX + step, 0) == 0)
			{
				SetProperty(STEP_PREFIX + step, 1);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Funnel:" + step);
				UpdateProfile();
			}
		}

		#endregion

		/// <summary>Whether the stamina offer for a rewarded ad is shown (the player asked for it in the shop).</summary>
		public void SetShowStaminaOfferForAds(bool show)
		{
			SetProperty(SHOW_STAMINA_OFFER_FOR_ADS_KEY, show ? 1 : 0);
		}

		#region Analytics counters

		/// <summary>Reports the player's day in a competition event: the daily goal's level reached and his victories.</summary>
		public void SetCompEventAnalyticsData(string eventId, int dailyGoalLevel, bool rewardsClaimed, int victories)
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CompEvent:" + eventId + ":DailyGoal_" + dailyGoalLevel + (rewardsClaimed ? ":Claimed" : string.Empty), victories);
		}

		/// <summary>True once per day; the day's counters then become readable through the Get*Count methods.</summary>
		public bool ShouldSendOnceADayAnalytics()
		{
			int today = (int)(ServerTime.Now - DateTime.MinValue).TotalDays;
			if (GetPropertyAsInt(ANALYTICS_DAY_KEY, -1) == today)
			{
				return false;
			}
			foreach (string counter in new string[] { BOOSTERS_USED_COUNTER, MANDATORY_ADS_COUNTER, ADS_COUNTER, DAILY_TASKS_COUNTER })
			{
				SetProperty("Last" + counter, GetPropertyAsInt(counter, 0));
				SetProperty(counter, 0);
			}
			SetProperty(ANALYTICS_DAY_KEY, today);
			UpdateProfile();
			return true;
		}

		public void SetBoostersUsedCount()
		{
			SetProperty(BOOSTERS_USED_COUNTER, GetPropertyAsInt(BOOSTERS_USED_COUNTER, 0) + 1);
		}

		public int GetBoostersUsedCount()
		{
			return GetPropertyAsInt("Last" + BOOSTERS_USED_COUNTER, 0);
		}

		public int GetAmountOfMandatoryAdsWatched()
		{
			return GetPropertyAsInt("Last" + MANDATORY_ADS_COUNTER, 0);
		}

		public int GetAmountOfAdsWatched()
		{
			return GetPropertyAsInt("Last" + ADS_COUNTER, 0);
		}

		public int GetDailyTasksFinishedCount()
		{
			return GetPropertyAsInt("Last" + DAILY_TASKS_COUNTER, 0);
		}

		#endregion

		#region Race settings

		public bool GetAutoplayEnabled()
		{
			return GetPropertyAsInt("Autoplay", 0) == 1;
		}

		public void SetAutoplayEnabled(bool enabled)
		{
			SetProperty("Autoplay", enabled ? 1 : 0);
			UpdateProfile();
		}

		/// <summary>The booster the player put in that slot (1 to 3) for his races.</summary>
		public Selrolor.TdF.BoosterType GetSelectedBooster(int slot)
		{
			return (Selrolor.TdF.BoosterType)GetPropertyAsInt("SelectedBooster" + slot, 0);
		}

		public void SetSelectedBooster(int slot, Selrolor.TdF.BoosterType booster)
		{
			SetProperty("SelectedBooster" + slot, (int)booster);
			UpdateProfile();
		}

		#endregion

		#region Leagues, clans, social

		/// <summary>The player's fans: the league rating property of the profile.</summary>
		public int GetLeagueScore()
		{
			return GetPropertyAsInt("LeagueLevel", 0);
		}

		public string GetLeagueInternalName()
		{
			return GetPropertyAsString("LeagueInternalName") ?? "Trainee";
		}

		public string GetFacebookId()
		{
			return GetPropertyAsString("FacebookId");
		}

		public DateTime GetClanJoinDate()
		{
			string raw = GetPropertyAsString(CLAN_JOIN_DATE_KEY);
			return raw != null ? Helpers.DateTimeParseFromStringSavedAsUniversalTime(raw) : new DateTime(0);
		}

		public void SetClanJoinDate(DateTime date)
		{
			SetProperty(CLAN_JOIN_DATE_KEY, date.ToString());
			UpdateProfile();
		}

		/// <summary>The disks (profile properties, named after them) that hold the player's clan market donations.</summary>
		public enum BikePartDonationType
		{
			DISK_ETAP_1,
			DISK_ETAP_2,
			DISK_ETAP_3,
			DISK_ETAP_4,
			DISK_ETAP_5,
			DISK_ETAP_6
		}

		public string GetBikePartDonations(BikePartDonationType disk)
		{
			return GetPropertyAsString(disk.ToString());
		}

		public void SetBikePartDonations(string json, BikePartDonationType disk, bool save)
		{
			SaveJSON(disk.ToString(), json, null, save);
		}

		#endregion
	}
}
