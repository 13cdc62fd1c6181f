using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Selrolor.Belvinia.Services;
using Selrolor.Belvinia.Entities;
using Selrolor.TdF;
using TdF.Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Selrolor.Tests.Game
{
	/// A server stand-in of its own, on a copy of data/ whose weekly event (its sheet's row and its boards' period) ends at the
	/// given time, a week after its start.
	public class EndingEventServer : ServerFixture
	{
		public EndingEventServer(DateTime end) : base(WeeklyEventEnding(end))
		{
		}

		private static string WeeklyEventEnding(DateTime end)
		{
			string data = CopyData(DataPastTheTutorial, Path.Combine(Path.GetTempPath(), "selrolor-ending-event-" + Guid.NewGuid().ToString("N")));
			EditRows(Path.Combine(data, "files", "tdf2016_static_weekly_events.json"), delegate(JsonNode row) {
				row["StartTime"] = end.AddDays(-7).ToString("s");
				row["EndTime"] = end.ToString("s");
			});
			EditRows(Path.Combine(data, "leaderboards", "leaderboards.json"), delegate(JsonNode board) {
				if (((string)board["name"]).StartsWith("LB_WEEKLY_EVENT_"))
				{
					board["expires"] = end.ToString("s") + "Z";
					board["properties"]["interval_days"] = 7;
				}
			});
			return data;
		}
	}

	/// Jobs M9, M10, M11 and G2: a head-to-head match, a weekly event and the competition and pack events, each raced from the
	/// hub to its result; then the rules the events rest on: participation limits and rewards, the capping of points no stage
	/// gives, and the prizes by rank and score.
	public class EventTests : IClassFixture<ServerFixture>
	{
		public EventTests(ServerFixture server)
		{
			server.Reset();
			BootTests.NewProcess();
			Application.persistentDataPath = Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "files");
		}

		private static GameDataManager Data
		{
			get { return Singleton<GameDataManager>.Instance; }
		}

		private static MultiplayerStateData Multiplayer
		{
			get { return Data.MultiplayerStateData; }
		}

		private static PlayerInventory Inventory
		{
			get { return Singleton<PlayerInventory>.Instance; }
		}

		/// A player past the mandatory tutorial, on the hub.
		private static void Boot()
		{
			BootTests.Boot();
			Singleton<PlayerProfile>.Instance.SetProperty("TutorialStep", (int)GlobalTutorialStep.FINISHED);
		}

		internal static Transform Find(string path)
		{
			Transform found = SceneManager.GetActiveScene().name == "Gameplay" ? GameObject.Find("GameplayUI").transform.Find(path) : ScreenManager.Instance.transform.Find(path);
			Assert.True(found != null, path);
			return found;
		}

		internal static void Tap(string path)
		{
			Find(path).GetComponent<Button>().onClick.Invoke();
			Engine.RunFrames(2);
		}

		internal static string Text(string path)
		{
			return Find(path).GetComponent<TMP_Text>().text;
		}

		internal static void Until(Func<bool> done, int frames = 20000)
		{
			Assert.True(Engine.RunUntil(() =>
			{
				System.Threading.Thread.Sleep(1);
				return done();
			}, frames));
		}

		private static void RunSeconds(float seconds)
		{
			Engine.RunFrames(Mathf.CeilToInt(seconds / Engine.Step));
		}

		internal static GameplayController RaceStarted()
		{
			Until(() => SceneManager.GetActiveScene().name == "Gameplay" && GameplayController.Instance != null && GameplayController.Instance.Started);
			return GameplayController.Instance;
		}

		private static void RunToTheResult(GameplayController race)
		{
			race.SetFastForwardingSpeed(4f);
			Until(() => GameObject.Find("GameplayUI") != null && Find("ResultScreen/continueButton").gameObject.activeInHierarchy, 30 * 300);
		}

		/// The race to its result screen, then back to the menus.
		internal static void FinishRace(GameplayController race)
		{
			RunToTheResult(race);
			Tap("ResultScreen/continueButton");
			Until(() => SceneManager.GetActiveScene().name == "MainMenu" && ScreenManager.Instance != null && ScreenManager.Instance.currentScreen != null);
			Engine.RunFrames(30);
		}

		private static Score ScoreOn(string leaderboardName)
		{
			Leaderboard board = ServerFixture.Send(Registry.LeaderboardRequestFactory.PrepareGetLeaderboardByNameRequest(leaderboardName));
			return ServerFixture.Send(Registry.ScoreRequestFactory.PrepareGetScoreRequest(board.Id, Singleton<PlayerProfile>.Instance.GetProfile().Id));
		}

		[Fact]
		public void M9_HeadToHeadFromPlayToTheRecordedResult()
		{
			Boot();
			int tickets = Data.PlayerStateData.TourTickets;
			int coins = Inventory.SoftCurrencyAmount;
			Tap("MainScreen/LeaguesButton");
			Until(() => Singleton<BelviniaManager>.Instance.AllLeaguesDataInitialized());
			Engine.RunFrames(10);
			Tap("LeaguesScreen/tutorialTextBox");
			Tap("LeaguesScreen/headToHeadLeaguesScreenPlay/playButton");

			GameplayController race = RaceStarted();
			HeadToHeadRivalData rival = Singleton<BelviniaManager>.Instance.GetCurrentHeadToHeadRival();
			Assert.Equal(tickets - Data.HeadToHeadStaticData.GameplayPlaypassCost, Data.PlayerStateData.TourTickets);
			Team rivalTeam = race.Teams.Single(t => t.Data.IsHeadToHeadRival);
			Assert.Equal(rival.Name, rivalTeam.Data.MultiplayerOpponentName);
			Assert.Equal(rival.MatchData.GameplaySetupStageLength / 40f, race.Map.EtapeData.StaticData.DistanceKM);
			FinishRace(race);

			Assert.True(Find("LeaguesScreen/leaguesScreenGroupRanking").gameObject.activeSelf);
			Until(() => Find("InfoModal").gameObject.activeSelf);
			bool won = rival.MatchData.Won;
			Assert.Contains(rival.Name, Text("InfoModal/titleLabel"));
			Assert.Equal(won ? "+10 Fans, +100 Coins, +20 XP" : "-10 Fans, +0 Coins, +0 XP", Text("InfoModal/descriptionLabel"));
			Assert.Equal(coins + (won ? 100 : 0), Inventory.SoftCurrencyAmount);
			Assert.Equal(won ? 20 : 0, Data.PlayerStateData.XP);
			Score own = Singleton<BelviniaManager>.Instance.GetPlayerLeagueGroupScores().Single(s => s.ProfileId == Singleton<PlayerProfile>.Instance.GetProfile().Id);
			Assert.Equal(won ? 10 : 0, own.Value);
			Assert.Contains(Singleton<PlayerProfile>.Instance.UniqueTeamName + " " + own.Value, Text("LeaguesScreen/leaguesScreenGroupRanking/rankingLabel"));
			Tap("LeaguesScreen/headToHeadLeaguesScreenRivalsButton");
			Assert.Equal(rival.Name, Text("LeaguesScreen/headToHeadLeaguesScreenRivals/scrollviewParent/Rival0/nameLabel"));
			Assert.False(Find("LeaguesScreen/headToHeadLeaguesScreenRivals/scrollviewParent/Rival0/playButton").GetComponent<Button>().interactable, "the rival's turn");

			// Past the one-on-one lesson (TutorialTests goes through it), without the stamina a match costs, the modal tells so and no race starts.
			TutorialData lesson = Data.TutorialState.GetTutorialOfType(TutorialType.ONE_ON_ONE);
			while (!lesson.IsFinished())
				lesson.NextStep();
			Tap("InfoModal/confirmButton");
			Data.PlayerStateData.ConsumeTourTicket(Data.PlayerStateData.TourTickets, false);
			Tap("LeaguesScreen/headToHeadLeaguesScreenPlayButton");
			Until(() => Singleton<BelviniaManager>.Instance.AllLeaguesDataInitialized());
			Engine.RunFrames(10);
			Tap("LeaguesScreen/headToHeadLeaguesScreenPlay/playButton");
			Assert.True(Find("NotEnoughStaminaModal").gameObject.activeSelf);
			Engine.RunFrames(60);
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void M10_WeeklyEventFromARaceToItsRank()
		{
			Boot();
			Tap("MainScreen/EventsTile");
			Until(() => Text("EventsScreen/WeeklyEvent/Rankings/PlayerRank/labelRanking") == "1");
			Assert.Equal("Races: 0/10", Text("EventsScreen/WeeklyEvent/Participations"));
			Tap("EventsScreen/WeeklyEvent/PlayButton");

			GameplayController race = RaceStarted();
			Assert.Equal(100101, race.Map.EtapeData.StaticData.EtapeId);
			Assert.Equal(5, race.Teams.Count);
			RunToTheResult(race);
			int sprintPoints = race.PlayerCyclists.Sum(c => c.VirtualSprintPoints);
			bool won = race.PlayerCyclists.Exists(c => c.AssignedId == race.Map.LastGateData.Ranking[0]);
			FinishRace(race);

			Assert.True(Find("EventsScreen/WeeklyEvent").gameObject.activeSelf);
			Until(() => ScoreOn("LB_WEEKLY_EVENT_GREEN").Value == sprintPoints);
			Assert.Equal(won ? 1 : 0, ScoreOn("LB_WEEKLY_EVENT_YELLOW").Value);
			int rank = ScoreOn("LB_WEEKLY_EVENT_GREEN").Rank.Value;
			Tap("EventsScreen/WeeklyEvent/Rankings/GreenTab");
			Until(() => Text("EventsScreen/WeeklyEvent/Rankings/PlayerRank/labelTime") == sprintPoints.ToString());
			Assert.Equal(rank.ToString(), Text("EventsScreen/WeeklyEvent/Rankings/PlayerRank/labelRanking"));
			Until(() => Text("EventsScreen/WeeklyEvent/Rankings/Rows/Content/Row" + rank + "/labelTime") == sprintPoints.ToString());
			Assert.Equal(Singleton<PlayerProfile>.Instance.UniqueTeamName, Text("EventsScreen/WeeklyEvent/Rankings/Rows/Content/Row" + rank + "/labelRider"));
			Assert.StartsWith(rank + "<", Text("EventsScreen/WeeklyEvent/MyRanks/RankLabelGreen"));
			Assert.Equal("500", Text("EventsScreen/WeeklyEvent/MyRanks/GreenPrizes/SecondTierRewardLabel"));
			Assert.Equal("Races: 1/10", Text("EventsScreen/WeeklyEvent/Participations"));
		}

		[Fact]
		public void M10_AnEndedWeeklyEventPaysThePrizesOfThePlayersRanks()
		{
			DateTime end = DateTime.UtcNow.AddSeconds(30);
			using (var server = new EndingEventServer(end))
			{
				// Another player has more sprint points: the player will be 2nd in green, 1st in yellow and polka dot.
				Clans.Game.Server = server;
				Clans.Game.AsOtherPlayer(() => ServerFixture.Send(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest("leaderboard-lb-weekly-event-green", Clans.Game.NewPlayer("Rival").Id, 1000)));
				Boot();
				// At level 3 My ranks shows each prize at its multiplier times the level: 500 x 3 coins for 2nd to 10th in green.
				Data.PlayerStateData.Level = Data.PlayerStateData.LastRewardedLevel = 3;
				bool saved = false;
				Singleton<PlayerProfile>.Instance.SavePlayerStateData(() => saved = true);
				Until(() => saved);
				Tap("MainScreen/EventsTile");
				Until(() => Text("EventsScreen/WeeklyEvent/MyRanks/RankLabelGreen").StartsWith("2<"));
				Assert.Equal("1500", Text("EventsScreen/WeeklyEvent/MyRanks/GreenPrizes/SecondTierRewardLabel"));
				Engine.RunFrames(60); // the rankings' last answers
				Tap("EventsScreen/WeeklyEvent/PlayButton");

				// The frames run faster than the wall clock: the game reads the server's time again at each, as on a device its clock
				// keeps the server's pace.
				GameplayController race = RaceStarted();
				race.SetFastForwardingSpeed(4f);
				Until(() => { ServerTime.InvalidateServerTime(); return race.Finished; }, 30 * 300);
				FinishRace(race);
				Until(() => Text("EventsScreen/WeeklyEvent/MyRanks/RankLabelGreen").StartsWith("2<"));
				Assert.StartsWith("1<", Text("EventsScreen/WeeklyEvent/MyRanks/RankLabelYellow"));
				int coins = Inventory.SoftCurrencyAmount, cash = Inventory.HardCurrencyAmount;

				// Started again, the game's clock passes the end before the server's: the boards are not archived yet, so the events
				// show it over, pay nothing and keep it.
				BootTests.NewProcess();
				Boot();
				Until(() => ServerTime.Now > end);
				Assert.True(DateTime.UtcNow < end);
				Tap("MainScreen/EventsTile");
				Engine.RunFrames(60);
				Assert.Equal("No event now", Text("EventsScreen/WeeklyEvent/Participations"));
				Assert.Equal(cash, Inventory.HardCurrencyAmount);
				Assert.True(Multiplayer.MultiEventsData.ContainsKey(TournamentType.STANDARD));

				// Past the server's end, the events reopened pay the prizes of his tiers at level 3, once: 30 and 15 cash for 1st in
				// yellow and polka dot, 1500 coins for 2nd in green.
				Until(() => DateTime.UtcNow > end, 60000);
				ServerTime.InvalidateServerTime();
				Tap("BackButton");
				Tap("MainScreen/EventsTile");
				Until(() => Inventory.HardCurrencyAmount == cash + 45);
				Assert.Equal(coins + 1500, Inventory.SoftCurrencyAmount);
				Tap("BackButton");
				Tap("MainScreen/EventsTile");
				Engine.RunFrames(60);
				Assert.Equal(cash + 45, Inventory.HardCurrencyAmount);
				Assert.False(Find("EventsScreen/WeeklyEvent/Rankings").gameObject.activeSelf);
			}
		}

		[Fact]
		public void M11_TheCompetitionAndPackEventsPlayAStageAndClaimTheirRewards()
		{
			Boot();
			int coins = Inventory.SoftCurrencyAmount;
			Tap("MainScreen/EventsTile");
			Tap("EventsScreen/CompetitionEventButton");
			Until(() => Text("SpecialEventsScreen/winsLabel") == "Wins: 0");
			Tap("SpecialEventsScreen/goButton");

			GameplayController race = RaceStarted();
			RunToTheResult(race);
			bool won = race.PlayerCyclists.Exists(c => c.AssignedId == race.Map.LastGateData.Ranking[0]);
			FinishRace(race);
			Assert.True(Find("SpecialEventsScreen").gameObject.activeSelf);
			Until(() => Text("SpecialEventsScreen/winsLabel") == "Wins: " + (won ? 1 : 0));
			Assert.Equal(won ? 1 : 0, ScoreOn("LB_COMPETITION_EVENT_YELLOW_20200101_20400101").Value);

			// A victory today reaches the daily goal's first reward.
			Multiplayer.CurrentCompetitionEventData.StageVictoriesForDailyGoal = 1;
			Tap("BackButton");
			Tap("MainScreen/EventsTile");
			Tap("EventsScreen/CompetitionEventButton");
			Until(() => Find("SpecialEventsScreen/claimButton").gameObject.activeSelf);
			Tap("SpecialEventsScreen/claimButton");
			Until(() => Inventory.SoftCurrencyAmount == coins + 200);
			Assert.False(Multiplayer.CurrentCompetitionEventData.AreThereDailyGoalRewardsToClaim());

			Tap("BackButton");
			Tap("MainScreen/EventsTile");
			Tap("EventsScreen/PackEventTab");
			Tap("EventsScreen/PackEvent/Start/LetsGoButton");
			FinishRace(RaceStarted());
			PackEventData packEvent = Multiplayer.CurrentPackEventData;
			Assert.True(packEvent.CurrentScore >= 10);
			Assert.Equal(packEvent.CurrentScore.ToString(), Text("EventsScreen/PackEvent/Start/packsViewInstantiationParent/Packs(Clone)/scoreLabel"));

			// The event ends: the rewards screen shows the pack the score won, which opens into the inventory.
			packEvent.StaticData.EndTime = ServerTime.Now;
			Until(() => Find("EventsScreen/PackEvent/Rewards").gameObject.activeSelf);
			global::TdF.ResourcesManagement.ShopPackItem wonPack = packEvent.GetWonPack();
			Tap("EventsScreen/PackEvent/Rewards/claimButton");
			Assert.Null(Multiplayer.CurrentPackEventData);
			var opened = Find("PackOpenModal").GetComponent<PackOpenModalController>();
			if (wonPack != null)
			{
				Until(() => opened.gameObject.activeSelf);
				Assert.Equal(global::TdF.Localization.LocalizationManager.Instance.GetLocalizedString(wonPack.NameLocId), opened.Title.text);
			}
		}

		[Fact]
		public void EventRacesAreLimitedTheirParticipationRewardsClaimedOnceAndKept()
		{
			Boot();
			Multiplayer.UpdateEventsData();
			MultiEventData weekly = Multiplayer.MultiEventsData[TournamentType.STANDARD];
			MultiEventData oneDay = Multiplayer.MultiEventsData[TournamentType.ONE_DAY_EVENT];
			Assert.Null(weekly.GetParticipationRewardToClaim());
			for (int i = 0; i < 11; i++)
			{
				weekly.LaunchStage();
				oneDay.LaunchStage();
			}
			Assert.Equal(10, weekly.StageParticipations);
			Assert.False(weekly.CanLaunchStage());
			Assert.Equal(3, oneDay.StageParticipations);

			int coins = Inventory.SoftCurrencyAmount, cash = Inventory.HardCurrencyAmount;
			Assert.Equal(1, weekly.GetParticipationRewardToClaim().participationsNeeded);
			weekly.ClaimParticipationReward(null);
			Until(() => weekly.ParticipationRewardsClaimed == 2);
			Until(() => Inventory.SoftCurrencyAmount == coins + 100 && Inventory.HardCurrencyAmount == cash + 5);
			Assert.Null(weekly.GetParticipationRewardToClaim());

			BootTests.NewProcess();
			BootTests.Boot();
			weekly = Multiplayer.MultiEventsData[TournamentType.STANDARD];
			Assert.Equal(10, weekly.StageParticipations);
			Assert.Equal(2, weekly.ParticipationRewardsClaimed);
			Assert.Equal(3, Multiplayer.MultiEventsData[TournamentType.ONE_DAY_EVENT].StageParticipations);
		}

		[Fact]
		public void RankingPointsNoStagesCouldGiveUseUpTheEventsRaces()
		{
			Boot();
			Multiplayer.UpdateEventsData();
			MultiEventData weekly = Multiplayer.MultiEventsData[TournamentType.STANDARD];
			int cap = Multiplayer.MaxGainedPointsInStage(weekly, JerseyType.SPRINT_RANKING_JERSEY) * weekly.StaticData.MaxStageParticipations;
			Assert.True(cap > 0);
			Leaderboard green = ServerFixture.Send(Registry.LeaderboardRequestFactory.PrepareGetLeaderboardByNameRequest("LB_WEEKLY_EVENT_GREEN"));
			string profileId = Singleton<PlayerProfile>.Instance.GetProfile().Id;
			bool fetched = false;

			ServerFixture.Send(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest(green.Id, profileId, cap - 1));
			weekly.FetchCurrentLeaderboardsAndRanks(() => fetched = true);
			Until(() => fetched);
			Assert.Equal(cap - 1, weekly.GreenScore);
			Assert.True(weekly.CanLaunchStage());

			fetched = false;
			ServerFixture.Send(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest(green.Id, profileId, cap));
			weekly.FetchCurrentLeaderboardsAndRanks(() => fetched = true);
			Until(() => fetched);
			Assert.False(weekly.CanLaunchStage());
			Assert.Equal(weekly.StaticData.MaxStageParticipations, weekly.StageParticipations);
		}

		[Fact]
		public void PrizesGoByRankTierAndPacksByScore()
		{
			Boot();
			Multiplayer.UpdateEventsData();
			MultiEventData weekly = Multiplayer.MultiEventsData[TournamentType.STANDARD];
			Assert.Equal(10u + 5u + 5u, weekly.GetJerseyRewards(1, 1, 1)["C_HARD"]);
			ItemsCollection middle = weekly.GetJerseyRewards(2, 10, 11);
			Assert.Equal(5u, middle["C_HARD"]);
			Assert.Equal(500u + 200u, middle["C_SOFT"]);
			Assert.Empty(weekly.GetJerseyRewards(0, 101, 0));

			Multiplayer.StartCompetitionEvent();
			CompetitionEventData competition = Multiplayer.CurrentCompetitionEventData;
			Assert.Equal(1, competition.GetCyclistRewardForRank(1, JerseyType.TIME_RANKING_JERSEY).CyclistId);
			Assert.Null(competition.GetCyclistRewardForRank(2, JerseyType.TIME_RANKING_JERSEY));
			Assert.Equal(2, competition.GetRewardsForJersey(3, JerseyType.TIME_RANKING_JERSEY).bikeRewardsCountOverride);
			Assert.Equal(-1, competition.GetDailyGoalRewardsToClaimIndex());
			competition.StageVictoriesForDailyGoal = 2;
			Assert.Equal(0, competition.GetDailyGoalRewardsToClaimIndex());

			PackEventData pack = new PackEventData(Data.PackEventsStaticDataList[0]);
			pack.AchievedScore(9, 20, 29);
			Assert.Null(pack.GetWonPack());
			pack.AchievedScore(20, 1, 0);
			Assert.Equal("Pack_Small", pack.GetWonPack().label);
			pack.AchievedScore(1, 150, 0);
			Assert.Equal("Pack_Big", pack.GetWonPack().label);
		}
	}
}
