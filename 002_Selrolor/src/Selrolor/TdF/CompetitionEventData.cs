using System;
using System.Collections;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using TdF.Player;
using TdF.ResourcesManagement;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>
	/// The player in a competition event: the stages he raced, the day's victories and the daily goal's rewards claimed, and his
	/// ranks in the event's three rankings (victories, sprint and mountain points), whose prizes he claims when the event is over.
	/// </summary>
	public class CompetitionEventData
	{
		private const int SHOWN_TOP_RANKS = 3;

		public CompetitionEventStaticData StaticData;
		public bool IsStarted;
		public int StagesLaunched;
		public int StageVictoriesForDailyGoal;
		public int DailyGoalRewardsClaimed;
		public bool WholeCompetitionRewardsClaimed;
		private DateTime dailyGoalDay;

		private Leaderboard[] leaderboards = new Leaderboard[3];
		private Score[] ranks = new Score[3];

		public CompetitionEventData(CompetitionEventStaticData staticData)
		{
			StaticData = staticData;
			dailyGoalDay = ServerTime.Now.Date;
		}

		public int YellowScore { get { return MultiEventData.GetPlayerScore(ranks[0]); } }
		public int GreenScore { get { return MultiEventData.GetPlayerScore(ranks[1]); } }
		public int PolkaScore { get { return MultiEventData.GetPlayerScore(ranks[2]); } }

		public int GetRank(JerseyType jersey)
		{
			return MultiEventData.GetPlayerRank(ranks[JerseyIndex(jersey)]);
		}

		private static int JerseyIndex(JerseyType jersey)
		{
			return jersey == JerseyType.SPRINT_RANKING_JERSEY ? 1 : jersey == JerseyType.MOUNTAIN_RANKING_JERSEY ? 2 : 0;
		}

		/// <summary>The stage of the next race: the event's stages one after the other.</summary>
		public long NextEtapeId()
		{
			return StaticData.EtapeIds[StagesLaunched++ % StaticData.EtapeIds.Length];
		}

		/// <summary>A new day starts a new daily goal.</summary>
		public void UpdateDailyGoal()
		{
			if (ServerTime.Now.Date != dailyGoalDay)
			{
				dailyGoalDay = ServerTime.Now.Date;
				StageVictoriesForDailyGoal = 0;
				DailyGoalRewardsClaimed = 0;
			}
		}

		#region Rankings

		public void FetchCurrentLeaderboardsAndRanks(Action callback, Action<Exception> errorCallback)
		{
			FetchLeaderboard(0, () => FetchLeaderboard(1, () => FetchLeaderboard(2, callback, errorCallback), errorCallback), errorCallback);
		}

		private void FetchLeaderboard(int index, Action callback, Action<Exception> errorCallback)
		{
			string name = BelviniaManager.GetLeaderBoardNameFromDates(StaticData.StartTime, StaticData.EndTime, "LB_COMPETITION_EVENT_" + new[] { "YELLOW", "GREEN", "POLKA" }[index]);
			BelviniaLeaderboardsRequests.GetLeaderboard(name, leaderboard => {
				leaderboards[index] = leaderboard;
				BelviniaLeaderboardsRequests.GetScoreOfPlayer(leaderboard, Singleton<PlayerProfile>.Instance.GetProfile().Id, score => {
					ranks[index] = score;
					callback();
				}, ex => {
					ranks[index] = null;
					callback();
				});
			}, ex => {
				if (errorCallback != null)
					errorCallback(ex);
				callback();
			});
		}

		public void SubmitZeroScores()
		{
			for (int i = 0; i < leaderboards.Length; i++)
			{
				int index = i;
				if (leaderboards[i] != null && MultiEventData.GetPlayerScore(ranks[i]) < 0)
					MultiEventData.SubmitScoreToLeaderboard(leaderboards[i], 0, score => ranks[index] = score);
			}
		}

		public void SubmitScores(int victory, int sprintPoints, int mountainPoints)
		{
			int[] gained = { victory, sprintPoints, mountainPoints };
			for (int i = 0; i < leaderboards.Length; i++)
			{
				int index = i;
				int current = MultiEventData.GetPlayerScore(ranks[i]);
				if (leaderboards[i] != null && current >= 0)
					MultiEventData.SubmitScoreToLeaderboard(leaderboards[i], current + gained[i], score => ranks[index] = score);
			}
		}

		public void GetYellowScores(Action<List<Score>> callback)
		{
			GetScores(0, callback);
		}

		public void GetGreenScores(Action<List<Score>> callback)
		{
			GetScores(1, callback);
		}

		public void GetPolkaScores(Action<List<Score>> callback)
		{
			GetScores(2, callback);
		}

		/// <summary>The first three of the ranking, then the player with the ones just before and after him.</summary>
		private void GetScores(int index, Action<List<Score>> callback)
		{
			if (leaderboards[index] == null)
			{
				callback(new List<Score>());
				return;
			}
			int rank = MultiEventData.GetPlayerRank(ranks[index]);
			if (rank <= 2 * SHOWN_TOP_RANKS)
			{
				MultiEventData.GetScores(leaderboards[index], 2 * SHOWN_TOP_RANKS, 0, callback);
				return;
			}
			MultiEventData.GetScores(leaderboards[index], SHOWN_TOP_RANKS, 0, top => MultiEventData.GetScores(leaderboards[index], SHOWN_TOP_RANKS, rank - 2, around => {
				top.AddRange(around);
				callback(top);
			}));
		}

		#endregion

		#region Rewards

		public int GetDailyGoalRewardsToClaimIndex()
		{
			for (int i = DailyGoalRewardsClaimed; i < StaticData.DailyGoalRewards.Length; i++)
			{
				if (StageVictoriesForDailyGoal >= StaticData.DailyGoalRewards[i].participationsNeeded)
					return i;
			}
			return -1;
		}

		public bool AreThereDailyGoalRewardsToClaim()
		{
			return GetDailyGoalRewardsToClaimIndex() >= 0;
		}

		public bool AreThereWholeCompetitionRewardsToClaim()
		{
			return IsStarted && !WholeCompetitionRewardsClaimed && StaticData.EndTime <= ServerTime.Now;
		}

		/// <summary>The daily goal's rewards that the day's victories reached: coins, cash and bike parts.</summary>
		public void ClaimParticipationReward(Action callback)
		{
			ItemsCollection reward = new ItemsCollection();
			int claimed = DailyGoalRewardsClaimed;
			for (int i = DailyGoalRewardsClaimed; i < StaticData.DailyGoalRewards.Length && StageVictoriesForDailyGoal >= StaticData.DailyGoalRewards[i].participationsNeeded; i++)
			{
				ParticipationReward goal = StaticData.DailyGoalRewards[i];
				Helpers.AddItemsToItemCollection(ref reward, CurrencyReward(goal.SoftCurrencyReward, goal.HardCurrencyReward));
				Helpers.AddItemsToItemCollection(ref reward, BikePartsReward(goal.BikePartsToGive));
				claimed = i + 1;
			}
			if (claimed == DailyGoalRewardsClaimed)
				return;
			Singleton<PlayerInventory>.Instance.AddItems(reward, success => {
				if (success)
				{
					DailyGoalRewardsClaimed = claimed;
					Singleton<PlayerProfile>.Instance.SaveMultiplayerStateData(null, true);
				}
				if (callback != null)
					callback();
			});
		}

		public PrizeReward GetRewardsForJersey(int rank, JerseyType jersey)
		{
			return PrizeReward.ForRank(StaticData.GetJerseyRewards(jersey), rank);
		}

		public CyclistStaticData GetCyclistRewardForRank(int rank, JerseyType jersey)
		{
			PrizeReward prize = GetRewardsForJersey(rank, jersey);
			return prize != null && prize.CyclistId > 0 ? Singleton<GameDataManager>.Instance.CyclistsStaticDataList.Find(c => c.CyclistId == prize.CyclistId) : null;
		}

		/// <summary>The event is over: the prizes of the player's three ranks (items, bike parts and riders).</summary>
		public void ClaimWholeCompetitionRewards(Action<bool> callback)
		{
			ItemsCollection reward = new ItemsCollection();
			foreach (JerseyType jersey in new[] { JerseyType.TIME_RANKING_JERSEY, JerseyType.SPRINT_RANKING_JERSEY, JerseyType.MOUNTAIN_RANKING_JERSEY })
			{
				PrizeReward prize = GetRewardsForJersey(GetRank(jersey), jersey);
				if (prize == null)
					continue;
				Helpers.AddItemsToItemCollection(ref reward, prize.reward);
				Helpers.AddItemsToItemCollection(ref reward, BikePartsReward(prize.bikeRewardsCountOverride));
				CyclistStaticData cyclist = GetCyclistRewardForRank(GetRank(jersey), jersey);
				if (cyclist != null)
					reward[Singleton<ItemDatabase>.Instance.GetCyclistItemByID(cyclist.CyclistId).label] = 1;
			}
			WholeCompetitionRewardsClaimed = true;
			if (reward.Count == 0)
			{
				callback(true);
				return;
			}
			Singleton<PlayerInventory>.Instance.AddItems(reward, callback, ex => {
				WholeCompetitionRewardsClaimed = false;
				callback(false);
			});
		}

		private static ItemsCollection CurrencyReward(int soft, int hard)
		{
			ItemsCollection reward = new ItemsCollection();
			if (soft > 0)
				reward["C_SOFT"] = (uint)soft;
			if (hard > 0)
				reward["C_HARD"] = (uint)hard;
			return reward;
		}

		/// <summary>That many level-1 bike parts, each of a random type.</summary>
		private static ItemsCollection BikePartsReward(int count)
		{
			ItemsCollection reward = new ItemsCollection();
			for (int i = 0; i < count; i++)
			{
				BikePartItem part = Singleton<ItemDatabase>.Instance.GetBikePartList((BikePartType)UnityEngine.Random.Range(0, 5)).Find(p => p.Level == 1);
				if (part != null)
					Helpers.AddItemsToItemCollection(ref reward, new ItemsCollection { { part.label, 1 } });
			}
			return reward;
		}

		#endregion

		#region Save / load

		public string SaveToJSON()
		{
			Hashtable data = new Hashtable();
			data["EventID"] = StaticData.EventID;
			data["IsStarted"] = IsStarted;
			data["Stages"] = StagesLaunched;
			data["Victories"] = StageVictoriesForDailyGoal;
			data["DailyClaimed"] = DailyGoalRewardsClaimed;
			data["Day"] = dailyGoalDay.Ticks.ToString();
			data["Claimed"] = WholeCompetitionRewardsClaimed;
			return MiniJSON.JsonEncode(data);
		}

		/// <summary>The saved event; null if none was saved or the event is gone from the static data.</summary>
		public static CompetitionEventData FromJSON(string json)
		{
			Hashtable data = json != null ? MiniJSON.JsonDecode(json) as Hashtable : null;
			CompetitionEventStaticData staticData = data != null ? Singleton<GameDataManager>.Instance.CompetitionEventStaticDataList.Find(e => e.EventID == data["EventID"].ToString()) : null;
			if (staticData == null)
				return null;
			CompetitionEventData eventData = new CompetitionEventData(staticData);
			eventData.IsStarted = Convert.ToBoolean(data["IsStarted"]);
			eventData.StagesLaunched = Convert.ToInt32(data["Stages"]);
			eventData.StageVictoriesForDailyGoal = Convert.ToInt32(data["Victories"]);
			eventData.DailyGoalRewardsClaimed = Convert.ToInt32(data["DailyClaimed"]);
			eventData.dailyGoalDay = new DateTime(Convert.ToInt64(data["Day"]));
			eventData.WholeCompetitionRewardsClaimed = Convert.ToBoolean(data["Claimed"]);
			return eventData;
		}

		#endregion
	}
}
