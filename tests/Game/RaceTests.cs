using System.IO;
using System.Linq;
using FenvaLin.ResourcesManagement;
using TdF.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Selrolor.Tests.Game
{
	/// Jobs G1 and G6: a career stage raced from the hub, its minimap; and the rules the race rests on.
	public class RaceTests : IClassFixture<ServerFixture>
	{
		internal const long FirstStage = 100101;
		private const long SecondStage = 100102;

		public RaceTests(ServerFixture server)
		{
			server.Reset();
			NewProcess();
			Application.persistentDataPath = Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "files");
		}

		internal static void NewProcess()
		{
			Engine.Reset();
			// The draws repeat from run to run (the engine seeds its generator anew at each launch).
			UnityEngine.Random.InitState(12345);
			Program.RegisterScenes();
		}

		internal static void Boot()
		{
			SceneManager.LoadScene("StartScene");
			Assert.True(Engine.RunUntil(() =>
			{
				var hub = Object.FindObjectOfType<MainScreen>();
				if (hub == null)
					System.Threading.Thread.Sleep(1);
				return hub != null && hub.gameObject.activeInHierarchy;
			}, 20000), "the hub did not open");
			Engine.RunFrames(40);
		}

		private static GameDataManager Data
		{
			get { return Singleton<GameDataManager>.Instance; }
		}

		/// From the hub, a player past the tutorials starts the first competition with his five riders and a stage, as
		/// the career screen does it (the team confirmed, then StagesScreen.toGame), and the Gameplay scene runs. Unless
		/// aiTeams, the other teams have no networks: their riders only follow, and the race's rules show alone.
		internal static CompetitionStateData StartStage(long etapeId, bool aiTeams = false)
		{
			Boot();
			if (!aiTeams)
				DownloadedEncogData.ClearData();
			Singleton<PlayerProfile>.Instance.SetProperty("TutorialStep", (int)GlobalTutorialStep.FINISHED);
			TeamData team = Data.PlayerStateData.TeamDataList[0];
			team.Cyclists.Clear();
			foreach (int id in new[] { 21, 22, 23, 24, 25 })
				team.Cyclists.Add(new CyclistData(Data.CyclistsStaticDataList.Find(c => c.CyclistId == id), team));
			CompetitionStateData competition = Data.CareerStateData.Competitions[0];
			Data.CareerStateData.SetSelectedCompetition(competition.StaticData.CompetitionId);
			competition.InitializeWithTeam(team);
			competition.CurrentEtapeId = etapeId;
			EtapeData stage = competition.EtapesDataList.Find(e => e.StaticData.EtapeId == etapeId);
			competition.SelectedEtapeId = etapeId;
			Data.PlayerStateData.ConsumeTourTicket(stage.StaticData.StaminaCost, true);
			competition.GetCurrentStageObjective().Reset();
			SceneRedirector.LoadScene("Gameplay", "gameplay-scene");
			Assert.True(Engine.RunUntil(() =>
			{
				System.Threading.Thread.Sleep(0);
				return GameplayController.Instance != null && GameplayController.Instance.Started;
			}, 20000), "the race did not start");
			return competition;
		}

		private static Transform UI(string path)
		{
			return GameObject.Find("GameplayUI").transform.Find(path);
		}

		private static string Label(string path)
		{
			return UI(path).GetComponent<Text>().text;
		}

		private static void Tap(string path)
		{
			UI(path).GetComponent<Button>().onClick.Invoke();
		}

		internal static void RunSeconds(float seconds)
		{
			Engine.RunFrames(Mathf.CeilToInt(seconds / Engine.Step));
		}

		internal static void RunToTheResult()
		{
			Assert.True(Engine.RunUntil(() => GameObject.Find("GameplayUI") != null && UI("ResultScreen/continueButton").gameObject.activeInHierarchy, 30 * 300), "the race did not end");
		}

		[Fact]
		public void G1_RaceTheFirstStageFromTheHubToTheSavedResult()
		{
			CompetitionStateData competition = StartStage(FirstStage);
			int tickets = Data.PlayerStateData.TourTickets;
			GameplayController race = GameplayController.Instance;
			Cyclist leader = race.PlayerLeader;
			Assert.Equal(25, race.Cyclists.Count);
			Assert.Contains(leader.Data.Name, Label("Actions/ActionSelection/riderLabel"));

			RunSeconds(15f);
			Tap("Actions/ActionSelection/escapeButton");
			Assert.Equal(CyclistActionType.OFFENSIVE_ESCAPE_FROM_PELOTON, leader.State.GetActionType());
			RunSeconds(15f);
			Assert.Equal(2, race.Groups.Count);
			Assert.Same(leader, race.Groups[0].Cyclists.Single());
			Assert.True(leader.VirtualEnergy < CyclistData.FULL_ENERGY);
			Assert.StartsWith("1* | +", Label("OverlayUI/groupsLabel"));
			RunSeconds(10f);
			Tap("Actions/ActionSelection/giveAllButton");
			RunToTheResult();

			Assert.StartsWith("1. *" + leader.Data.Name, Label("ResultScreen/rankingLabel"));
			Assert.Contains("Sprint de Loudéac: *" + leader.Data.Name + " 20", Label("ResultScreen/pointsLabel"));
			Assert.Contains("Rennes: *" + leader.Data.Name + " 50", Label("ResultScreen/pointsLabel"));
			Assert.StartsWith("Objective met", Label("ResultScreen/objectiveLabel"));
			Assert.Equal("+200 Coins, +20 XP", Label("ResultScreen/rewardsLabel"));
			Tap("ResultScreen/continueButton");
			Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && Object.FindObjectOfType<StagesScreen>() != null, 600));
			Engine.RunFrames(60);
			// Back on the stage screen: the stage's results, and its objective's coins claimed on its card.
			StagesScreen stages = Object.FindObjectOfType<StagesScreen>();
			Assert.Equal(25, Object.FindObjectOfType<CareerResultsPopup>().GetComponentsInChildren<TMPro.TextMeshProUGUI>().Count(t => t.name == "ResultRow(Clone)"));
			int coins = Singleton<PlayerInventory>.Instance.SoftCurrencyAmount;
			CareerTests.Tap(stages.controllersContainer.GetComponentsInChildren<StageButtonController>()[0], "button");
			CareerTests.Tap(stages, "Pages/content/StageContent(Clone)/ClaimButton");
			Assert.True(Engine.RunUntil(() => Singleton<PlayerInventory>.Instance.SoftCurrencyAmount == coins + 200, 300), "the stage's coins were not claimed");

			Assert.Equal(SecondStage, competition.CurrentEtapeId);
			Assert.Equal(20, Data.PlayerStateData.XP);
			Assert.Equal(12, competition.EnergyPointsAvailable);
			CyclistData leaderData = competition.PlayerTeam.Cyclists.Find(c => c.StaticData == leader.Data.StaticData);
			Assert.Equal(5000f, leaderData.Energy);
			Assert.True(leaderData.IsTimeRankingJerseyWearer);

			NewProcess();
			Boot();
			Assert.Equal(tickets, Singleton<PlayerProfile>.Instance.PlayerStateData.TourTickets);
			Assert.Equal(20, Singleton<PlayerProfile>.Instance.PlayerStateData.XP);
			LVL3ProgressData progress = null;
			Singleton<PlayerProfile>.Instance.PlayerProgress.GetLVL3ProgressData(1001, p => progress = p);
			Assert.Equal(SecondStage, progress.CurrentEtapeId);
			var savedTeam = new TeamData(null, true);
			savedTeam.LoadFromJson(progress.TourTeamsJson[0]);
			Assert.Equal(5000f, savedTeam.Cyclists.Find(c => c.StaticData.CyclistId == leader.Data.StaticData.CyclistId).Energy);
			Assert.True(progress.StageObjectivesData[0].Claimed);
			Assert.True(progress.ObjectivesData.Performance >= 1f, "the competition's objectives: its rankings after the stage");
			CareerTests.Tap(Object.FindObjectOfType<MainScreen>(), "CareerButton");
			Assert.True(CareerTests.Shown(Object.FindObjectOfType<CareerScreen>(), "Cards/Tour de France/Star1/filled"));
		}

		[Fact]
		public void G6_TheMinimapDrawsTheStageProfileAndFollowsTheLeader()
		{
			StartStage(SecondStage);
			RunSeconds(5f);
			MiniMap miniMap = UI("OverlayUI/MiniMap").GetComponent<MiniMap>();
			Assert.True(miniMap.GetMinimapHeight(100) > miniMap.GetMinimapHeight(50), "the climb to the Côte de Nouaillé");
			Assert.Equal(miniMap.GetMinimapHeight(50), miniMap.GetMinimapHeight(0));
			Cyclist leader = GameplayController.Instance.PlayerLeader;
			Vector2 marker = ((RectTransform)UI("OverlayUI/miniMapMarker")).anchoredPosition;
			Assert.InRange(marker.x, (leader.GetCurrentTile() - 1) * miniMap.GetRatioWidth(), leader.GetCurrentTile() * miniMap.GetRatioWidth());
			Assert.True(marker.x > 0f);
		}

		[Fact]
		public void GatesGivePointsByRankAndTheFinishBonusSeconds()
		{
			CompetitionStateData competition = StartStage(FirstStage);
			EtapeStaticData flat = competition.EtapesDataList[0].StaticData;
			EtapeStaticData mountain = competition.EtapesDataList[2].StaticData;
			EtapeStaticData timeTrial = competition.EtapesDataList[3].StaticData;
			EtapeGateStaticData sprint = flat.EtapeGatesStaticData[2];
			Assert.Equal(new[] { 20, 17, 1, 0 }, new[] { 1, 2, 15, 16 }.Select(rank => StatisticsHelper.SprintPointForGate(flat, sprint, rank, 0)).ToArray());
			Assert.Equal(20, StatisticsHelper.SprintPointForGate(flat, sprint, -1, 0));
			Assert.Equal(0, StatisticsHelper.MountainPointForGate(flat, sprint, 1, 0));
			Assert.Equal(50, StatisticsHelper.SprintPointForGate(flat, flat.LastGateStaticData, 1, 0));
			Assert.Equal(0, StatisticsHelper.SprintPointForGate(timeTrial, timeTrial.LastGateStaticData, 1, 0));
			Assert.Equal(new[] { 10, 8 }, new[] { 1, 2 }.Select(rank => StatisticsHelper.MountainPointForGate(mountain, mountain.EtapeGatesStaticData[1], rank, 0)).ToArray());
			Assert.Equal(15, StatisticsHelper.MountainPointForGate(mountain, mountain.EtapeGatesStaticData[3], 2, 0));
			Assert.Equal(0, StatisticsHelper.SprintPointForGate(flat, sprint, 1, 2));

			GameplayController.Instance.SetFastForwardingSpeed(4f);
			RunToTheResult();
			EtapeGateData finish = GameplayController.Instance.Map.LastGateData;
			Assert.Equal(25, finish.Ranking.Count);
			float groupTime = finish.CyclistsTime[24] - 25 / 1000f;
			Assert.True(finish.CyclistsTime.Skip(3).All(t => Mathf.Abs(t - groupTime) < 0.05f), "one group, one time");
			Assert.Equal(new[] { -10f, -6f, -4f }, finish.CyclistsTime.Take(3).Select(t => Mathf.Round(t - groupTime)).ToArray());
			Cyclist winner = GameplayController.Instance.Cyclists.Find(c => c.AssignedId == finish.Ranking[0]);
			Assert.Equal(finish.CyclistsTime[0], winner.Data.TotalTime, 3);
			Assert.Same(winner, Singleton<StatisticsHelper>.Instance.TimeRanking[0]);
		}

		[Fact]
		public void GroupsSplitWhenAGapOpensAndMergeWhenItCloses()
		{
			StartStage(FirstStage);
			GameplayController race = GameplayController.Instance;
			RunSeconds(2f);
			Group peloton = race.Peloton;
			Cyclist rider = race.Cyclists[10];
			rider.Position = new Vector2(race.Cyclists[0].Position.x + Globals.GROUPS_MERGING_GAP + 1f, rider.Position.y);
			var groups = GroupManager.UpdateGroups(race.Groups, race.Cyclists.OrderByDescending(c => c.Position.x).ToList());
			Assert.Equal(2, groups.Count);
			Assert.Same(rider, groups[0].Cyclists.Single());
			Assert.Equal(GroupType.UNKNOWN, groups[0].Type);
			Assert.Same(peloton, groups[1]);
			Assert.Equal(GroupType.PELOTON, peloton.Type);
			Assert.Same(groups[0], rider.Group);

			rider.Position = new Vector2(race.Cyclists.Max(c => c == rider ? 0f : c.Position.x) + Globals.GROUPS_MERGING_GAP - 0.5f, rider.Position.y);
			groups = GroupManager.UpdateGroups(groups, race.Cyclists.OrderByDescending(c => c.Position.x).ToList());
			Assert.Same(peloton, groups.Single());
			Assert.Equal(25, peloton.CyclistsCount);
			Assert.Same(peloton, rider.Group);
		}

		[Fact]
		public void RidingInTheOthersWindLowersTheForceNeeded()
		{
			StartStage(FirstStage);
			RunSeconds(10f);
			var riders = GameplayController.Instance.Peloton.Cyclists;
			float front = riders[0].ForceCurrentlyBeingApplied;
			float sheltered = riders.Skip(5).Average(c => c.ForceCurrentlyBeingApplied);
			Assert.True(front > 3f * sheltered, "front " + front + ", sheltered " + sheltered);
			Assert.InRange(riders[10].ForwardVelocity, riders[0].ForwardVelocity - 2f, riders[0].ForwardVelocity + 2f);
		}

		[Fact]
		public void RidersShelteredInThePelotonRegainEnergyByTheRoadType()
		{
			StartStage(100103);
			GameplayController race = GameplayController.Instance;
			RunSeconds(5f);
			Cyclist sheltered = race.Peloton.Cyclists[12];
			Assert.Equal(MapRoadType.FLAT, sheltered.GetCurrentRoadType());
			Assert.InRange(EnergyRegainedIn2Seconds(sheltered), 50f, 150f);

			Assert.True(Engine.RunUntil(() => race.Peloton.Cyclists.All(c => c.GetCurrentRoadType() == MapRoadType.HARD_ASC), 30 * 60));
			sheltered = race.Peloton.Cyclists[12];
			Assert.Equal(0f, EnergyRegainedIn2Seconds(sheltered));
		}

		private static float EnergyRegainedIn2Seconds(Cyclist cyclist)
		{
			cyclist.VirtualEnergy = 7000f;
			RunSeconds(2f);
			return cyclist.VirtualEnergy - 7000f;
		}
	}
}
