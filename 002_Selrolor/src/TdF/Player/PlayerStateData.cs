using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TdF.Player
{
	public class PlayerStateData
	{
		private const int TEAM_SETS = 5;

		public int Level = 1;
		public int XP;
		/// <summary>The highest level whose reward the player claimed.</summary>
		public int LastRewardedLevel = 1;
		public int GameplaysCount;
		public int GameplaysWonCount;
		public int LastPlayedCompetitionId = -1;
		public bool ShouldBeSaved;

		public float IAPAnalyticsSumOfPurchases;
		public int IAPAnalyticsSentForDay = -1;
		public float totalMoneySpentOnIAPs;
		public int SessionNumberFromNotLiked;

		public List<TeamData> TeamDataList = new List<TeamData>();
		public List<PromotionData> CurrentPlayerPromotions = new List<PromotionData>();

		public string PlayerDefinedTeamNationality;
		public JerseyStaticData PlayerDefinedTeamJersey;
		private bool pushNotificationsOn = true;

		/// <summary>The player's choice in the options, saved at once.</summary>
		public bool PushNotificationsOn
		{
			get { return pushNotificationsOn; }
			set
			{
				pushNotificationsOn = value;
				Singleton<PlayerProfile>.Instance.SavePlayerStateData();
			}
		}

		private int tourTickets;
		private long lastTicketRefillTicks;

		public PlayerStateData()
		{
			tourTickets = Singleton<GameDataManager>.Instance.TourTicketStaticData.MaxTickets;
			lastTicketRefillTicks = ServerTime.Now.Ticks;
			// A new player's sets hold his first five riders; his jersey is the first free one.
			List<CyclistData> riders = Singleton<PlayerInventory>.Instance.GetOwnedCyclists().OrderBy(c => c.CyclistId).Take(5)
				.Select(c => new CyclistData(Singleton<GameDataManager>.Instance.CyclistsStaticDataList.Find(s => s.CyclistId == c.CyclistId), null))
				.Where(c => c.StaticData != null).ToList();
			for (int i = 0; i < TEAM_SETS; i++)
			{
				TeamDataList.Add(new TeamData(null, true, false, riders));
			}
			PlayerDefinedTeamJersey = Singleton<GameDataManager>.Instance.JerseysStaticDataList.Find(j => j.Cost <= 0);
		}

		#region Experience

		/// <summary>The total experience that reached the player's level.</summary>
		public int XPNeededForPreviousLevel
		{
			get { return Level >= 2 ? LevelExp(Level - 2) : 0; }
		}

		/// <summary>The total experience that reaches the next level.</summary>
		public int XPNeededForNextLevel
		{
			get { return LevelExp(Level - 1); }
		}

		public float LevelProgress
		{
			get { return Math.Min(1f, Math.Max(0f, (float)(XP - XPNeededForPreviousLevel) / Math.Max(1, XPNeededForNextLevel - XPNeededForPreviousLevel))); }
		}

		private int LevelExp(int index)
		{
			int[] exp = Singleton<GameDataManager>.Instance.LevelStaticData.ExpRequiredForNextLevel;
			return exp.Length > 0 ? exp[Math.Min(index, exp.Length - 1)] : 0;
		}

		#endregion

		#region Team sets

		public int LastUnlockedTeamSlot()
		{
			return Singleton<PlayerInventory>.Instance.LastUnlockedTeamSlot();
		}

		/// <summary>The best of the team sets' ratings: the mean of their riders' ratings.</summary>
		public int GetBestTeamLevel()
		{
			return BestTeamSetMean(c => c.GetOverallValueAsInt());
		}

		/// <summary>The best of the team sets' bike levels: the mean of their riders' bike levels.</summary>
		public int GetBestTeamBikeLevel()
		{
			return BestTeamSetMean(c => c.BikeData.GetOverallUpgradesLevel());
		}

		private int BestTeamSetMean(Func<CyclistData, int> value)
		{
			List<TeamData> sets = TeamDataList.FindAll(t => t.Cyclists.Count > 0);
			return sets.Count > 0 ? sets.Max(t => (int)Math.Round(t.Cyclists.Average(value))) : 0;
		}

		public bool IsNextTeamSlotAffordable()
		{
			return Singleton<PlayerInventory>.Instance.IsNextTeamSlotAffordable();
		}

		public void BuyNextTeamSlot(Action onSuccess, Action<Exception> onFail)
		{
			Singleton<PlayerInventory>.Instance.BuyNextTeamSlot(onSuccess, onFail);
		}

		/// <summary>Puts the rider at the index of the set; if he already rides in the set, the two riders swap places.</summary>
		public void ReplaceCyclist(int teamId, int index, CyclistData cyclist)
		{
			List<CyclistData> riders = TeamDataList[teamId].Cyclists;
			int alreadyAt = riders.FindIndex(c => c.StaticData.CyclistId == cyclist.StaticData.CyclistId);
			CyclistData replaced = riders[index];
			riders[index] = new CyclistData(cyclist.StaticData, TeamDataList[teamId]);
			if (alreadyAt >= 0 && alreadyAt != index)
			{
				riders[alreadyAt] = replaced;
			}
			TeamDataList[teamId].ResetCache();
			Singleton<PlayerProfile>.Instance.SavePlayerStateData();
		}

		#endregion

		/// <summary>Stamina: one ticket comes back every RefillTimeInSeconds, up to MaxTickets.</summary>
		public int TourTickets
		{
			get
			{
				TicketsStaticData tickets = Singleton<GameDataManager>.Instance.TourTicketStaticData;
				if (tourTickets >= tickets.MaxTickets || tickets.RefillTimeInSeconds <= 0)
				{
					lastTicketRefillTicks = ServerTime.Now.Ticks;
				}
				else
				{
					long refillTicks = TimeSpan.FromSeconds(tickets.RefillTimeInSeconds).Ticks;
					long refills = (ServerTime.Now.Ticks - lastTicketRefillTicks) / refillTicks;
					if (refills > 0)
					{
						tourTickets = (int)Math.Min(tickets.MaxTickets, tourTickets + refills);
						lastTicketRefillTicks += refills * refillTicks;
						ShouldBeSaved = true;
					}
				}
				return tourTickets;
			}
		}

		public void ConsumeTourTicket(int amount, bool save)
		{
			tourTickets = Math.Max(0, TourTickets - amount);
			ShouldBeSaved = true;
			Singleton<Selrolor.TdF.ServiceLocator>.Instance.PlayerBehaviour.StaminaSpent(amount);
			if (save)
			{
				Singleton<PlayerProfile>.Instance.SavePlayerStateData();
			}
		}

		/// <summary>Experience raises the player's level as the levels' table says (total XP for each next level).</summary>
		public void AddXP(int amount)
		{
			XP += amount;
			int[] required = Singleton<GameDataManager>.Instance.LevelStaticData.ExpRequiredForNextLevel;
			while (Level - 1 < required.Length && XP >= required[Level - 1])
			{
				Level++;
			}
			ShouldBeSaved = true;
		}

		/// <summary>Adds stamina, past the maximum unless told not to, and saves.</summary>
		public void RefillTourTickets(int amount, bool canExceedMax = true, Action callback = null)
		{
			int max = Singleton<GameDataManager>.Instance.TourTicketStaticData.MaxTickets;
			tourTickets = canExceedMax ? TourTickets + amount : Math.Max(TourTickets, Math.Min(max, TourTickets + amount));
			Singleton<PlayerProfile>.Instance.SavePlayerStateData(callback, true);
		}

		public void HandleGameplay(bool won)
		{
			GameplaysCount++;
			if (won)
			{
				GameplaysWonCount++;
			}
			ShouldBeSaved = true;
		}

		/// <summary>Ends the promotions whose time is over and starts those triggered at this moment that the player never had.</summary>
		public void CheckForPromotions(Action callback, PromotionWhenToStart whenToStart)
		{
			DateTime now = ServerTime.Now;
			int ended = CurrentPlayerPromotions.RemoveAll(p => p.PromotionEndTime <= now);
			bool started = false;

			foreach (PromotionTriggerStaticData trigger in Singleton<GameDataManager>.Instance.PromotionsTriggersStaticDataList)
			{
				if (trigger.WhenToStart == whenToStart && Level >= trigger.PlayerLevelRequired
				    && !Singleton<PlayerProfile>.Instance.PromotionHistory.WasPromotionStarted(trigger.PromotionId))
				{
					new PromotionData().StartPromotion(trigger.PromotionId, false);
					started = true;
				}
			}

			if (ended > 0 || started)
			{
				Singleton<PlayerProfile>.Instance.SavePromotionHistoryData(false);
				Singleton<PlayerProfile>.Instance.SavePlayerStateData(callback, true);
			}
			else if (callback != null)
			{
				callback();
			}
		}

		#region Save / load

		public string SaveToJSON()
		{
			ArrayList teams = new ArrayList();
			foreach (TeamData team in TeamDataList)
			{
				teams.Add(team.SaveToJson());
			}
			ArrayList promotions = new ArrayList();
			foreach (PromotionData promotion in CurrentPlayerPromotions)
			{
				Hashtable entry = new Hashtable();
				entry["Id"] = promotion.StaticData.Id;
				entry["End"] = promotion.PromotionEndTime.Ticks.ToString();
				promotions.Add(entry);
			}

			Hashtable data = new Hashtable();
			data["Level"] = Level;
			data["XP"] = XP;
			data["RewardedLevel"] = LastRewardedLevel;
			data["Gameplays"] = GameplaysCount;
			data["GameplaysWon"] = GameplaysWonCount;
			data["NotLiked"] = SessionNumberFromNotLiked;
			data["Tickets"] = TourTickets;
			data["TicketsRefill"] = lastTicketRefillTicks.ToString();
			data["LastCompetition"] = LastPlayedCompetitionId;
			data["IAPSum"] = IAPAnalyticsSumOfPurchases;
			data["IAPDay"] = IAPAnalyticsSentForDay;
			data["IAPTotal"] = totalMoneySpentOnIAPs;
			data["Teams"] = teams;
			data["Nationality"] = PlayerDefinedTeamNationality;
			data["Jersey"] = PlayerDefinedTeamJersey != null ? PlayerDefinedTeamJersey.JerseyDataId : -1;
			data["Push"] = pushNotificationsOn;
			data["Promotions"] = promotions;
			return MiniJSON.JsonEncode(data);
		}

		public void LoadFromJSON(string json)
		{
			Hashtable data = json != null ? MiniJSON.JsonDecode(json) as Hashtable : null;
			if (data == null)
			{
				return;
			}

			Level = Convert.ToInt32(data["Level"]);
			XP = Convert.ToInt32(data["XP"]);
			LastRewardedLevel = data["RewardedLevel"] != null ? Convert.ToInt32(data["RewardedLevel"]) : LastRewardedLevel;
			GameplaysCount = Convert.ToInt32(data["Gameplays"]);
			GameplaysWonCount = Convert.ToInt32(data["GameplaysWon"]);
			SessionNumberFromNotLiked = Convert.ToInt32(data["NotLiked"]);
			tourTickets = Convert.ToInt32(data["Tickets"]);
			lastTicketRefillTicks = long.Parse(data["TicketsRefill"].ToString());
			LastPlayedCompetitionId = Convert.ToInt32(data["LastCompetition"]);
			IAPAnalyticsSumOfPurchases = Convert.ToSingle(data["IAPSum"]);
			IAPAnalyticsSentForDay = Convert.ToInt32(data["IAPDay"]);
			totalMoneySpentOnIAPs = Convert.ToSingle(data["IAPTotal"]);

			PlayerDefinedTeamNationality = (string)data["Nationality"];
			int jerseyId = Convert.ToInt32(data["Jersey"]);
			PlayerDefinedTeamJersey = Singleton<GameDataManager>.Instance.JerseysStaticDataList.Find(j => j.JerseyDataId == jerseyId) ?? PlayerDefinedTeamJersey;
			pushNotificationsOn = data["Push"] == null || Convert.ToBoolean(data["Push"]);

			IList teams = (IList)data["Teams"];
			for (int i = 0; i < teams.Count && i < TeamDataList.Count; i++)
			{
				TeamDataList[i].LoadFromJson(teams[i].ToString());
			}

			CurrentPlayerPromotions.Clear();
			foreach (Hashtable entry in (IList)data["Promotions"])
			{
				PromotionData promotion = new PromotionData(Convert.ToInt32(entry["Id"]), new DateTime(long.Parse(entry["End"].ToString())));
				if (promotion.StaticData != null)
				{
					CurrentPlayerPromotions.Add(promotion);
				}
			}
		}

		#endregion
	}
}
