using System.Linq;
using TdF.Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Selrolor.Tests.Game
{
	/// Job M2: the career from the hub, its competitions, a competition's stages and stage card, a stage started paying
	/// stamina and raced, back on the stage screen with the next stage unlocked and saved; and the rules it rests on.
	public class CareerTests : IClassFixture<ServerFixture>
	{
		private const string Card = "Pages/content/StageContent(Clone)/";

		public CareerTests(ServerFixture server)
		{
			server.Reset();
			RaceTests.NewProcess();
			Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(PlayerPrefs.FilePath), "files");
		}

		private static GameDataManager Data
		{
			get { return Singleton<GameDataManager>.Instance; }
		}

		private static T Find<T>() where T : Component
		{
			return Object.FindObjectOfType<T>();
		}

		internal static void Tap(Component root, string path)
		{
			root.transform.Find(path).GetComponent<Button>().onClick.Invoke();
			Engine.RunFrames(90);
		}

		private static string Text(Component root, string path)
		{
			return root.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
		}

		internal static bool Shown(Component root, string path)
		{
			return root.transform.Find(path).gameObject.activeInHierarchy;
		}

		/// A player past the tutorial opens the career from the hub, then the first competition's stage screen.
		private static StagesScreen OpenFirstCompetition()
		{
			RaceTests.Boot();
			Singleton<PlayerProfile>.Instance.SetProperty("TutorialStep", (int)GlobalTutorialStep.FINISHED);
			Tap(Find<MainScreen>(), "CareerButton");
			Tap(Find<CareerScreen>(), "Cards/Tour de France/mainButton");
			return Find<StagesScreen>();
		}

		[Fact]
		public void M2_TheCareerCardsAndTheStageScreenStartTheFirstStagePayingStamina()
		{
			RaceTests.Boot();
			Tap(Find<MainScreen>(), "CareerButton");
			CareerScreen career = Find<CareerScreen>();
			Assert.Equal("0/4", Text(career, "Cards/Tour de France/Progress/progressLabel"));
			Assert.True(Shown(career, "Cards/Giro d'Italia/lockPanel"));
			Assert.False(Shown(career, "Cards/Tour de France/lockPanel"));

			StagesScreen stages = OpenFirstCompetition();
			Assert.Equal("182 km", Text(stages, Card + "distance"));
			Assert.Equal("1", Text(stages, Card + "staminaCostLabel"));
			Assert.Equal("Finish in the top 5", Text(stages, Card + "stageObjective/objectiveLabel"));
			Assert.Equal(new[] { "Sprint de Loudéac", "Rennes" }, stages.GetComponentsInChildren<StageDetailController>().Select(d => d.gate.text).ToArray());
			var profile = (Vectrosity.VectorLine)typeof(StageContainerController).GetField("vectorLine", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(stages.stageController);
			Assert.True(profile.points2.Count >= 340 / 5, "the elevation profile samples the stage every 5 tiles");
			StageButtonController[] buttons = stages.controllersContainer.GetComponentsInChildren<StageButtonController>();
			Assert.Equal(5, buttons.Length);
			Assert.True(Shown(buttons[0], "Current"));
			Assert.True(Shown(buttons[1], "Locked"));

			// The race, its result on the stage screen, what is saved and the card's first star: RaceTests.G1.
			int tickets = Data.PlayerStateData.TourTickets;
			Tap(stages, Card + "startButton");
			Assert.Equal(tickets - 1, Data.PlayerStateData.TourTickets);
			Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
			Assert.True(Engine.RunUntil(() => GameplayController.Instance != null && GameplayController.Instance.Started, 600));
			Assert.Equal(RaceTests.FirstStage, GameplayController.Instance.Map.EtapeData.StaticData.EtapeId);
		}

		[Fact]
		public void ALockedStageOrTooLittleStaminaStartsNoRace()
		{
			StagesScreen stages = OpenFirstCompetition();
			Tap(stages.controllersContainer.GetComponentsInChildren<StageButtonController>()[1], "button");
			Assert.Equal("Tours", Text(stages, Card + "startCity"));
			Assert.True(Shown(stages, Card + "lockButton"));
			Assert.False(Shown(stages, Card + "startButton"));

			Tap(stages.controllersContainer.GetComponentsInChildren<StageButtonController>()[0], "button");
			Data.PlayerStateData.ConsumeTourTicket(Data.PlayerStateData.TourTickets, true);
			Tap(stages, Card + "startButton");
			Assert.True(ScreenManager.Instance.NotEnoughStaminaModal.gameObject.activeInHierarchy);
			Assert.Equal("Not enough stamina", Text(ScreenManager.Instance.NotEnoughStaminaModal, "titleLabel"));
			Engine.RunFrames(30);
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
			Assert.Equal(RaceTests.FirstStage, Data.CareerStateData.GetSelectedCompetition().CurrentEtapeId);
		}

		[Fact]
		public void AStageWithoutObjectivesHasNothingToClaim()
		{
			EtapeObjectivesData objective = new EtapeObjectivesData(new EtapeData(new EtapeStaticData { ObjectivesStaticData = null }));
			Assert.False(objective.IsThereAnythingToClaim());
		}

		[Fact]
		public void TheTimeTrialIsSimulatedAndItsRankingShown()
		{
			StagesScreen stages = OpenFirstCompetition();
			CompetitionStateData tour = Data.CareerStateData.GetSelectedCompetition();
			tour.CurrentEtapeId = 100104;
			int tickets = Data.PlayerStateData.TourTickets;
			ScreenManager.Instance.CustomPrevScreen();
			Tap(Find<CareerScreen>(), "Cards/Tour de France/mainButton");
			Tap(stages, Card + "startButton");
			Tap(stages, "Pages/content/TeamPage/TeamPageController/InCompetition/RideButton");
			Assert.True(Engine.RunUntil(() => Find<CareerResultsPopup>() != null, 600));

			EtapeGateData finish = tour.EtapesDataList[3].EtapeGatesData[1];
			Assert.Equal(25, finish.Ranking.Count);
			Assert.Equal(finish.CyclistsTime.OrderBy(t => t).ToList(), finish.CyclistsTime);
			Assert.All(tour.TourCyclists, c => Assert.True(c.TotalTime > 0f));
			Assert.StartsWith("1. ", Find<CareerResultsPopup>().GetComponentsInChildren<TextMeshProUGUI>().First(t => t.name == "ResultRow(Clone)").text);
			Assert.Equal(tickets, Data.PlayerStateData.TourTickets);
			Assert.Equal(1003, Singleton<PlayerProfile>.Instance.GetSeasonCurrentCompetitionId());
		}

		[Fact]
		public void TimeTrialsAreWonBySkillOnTheRoadAndTeamsRideTheirThirdRidersTime()
		{
			RaceTests.Boot();
			CompetitionStateData giro = Data.CareerStateData.FindCompetition(1003);
			Data.CareerStateData.SetSelectedCompetition(1003);
			giro.InitializeWithTeam(Data.PlayerStateData.TeamDataList[0], false);
			EtapeData uphill = giro.EtapesDataList[0];
			giro.SelectedEtapeId = uphill.StaticData.EtapeId;

			RankingsHelpers.SimulateTimeTrial(giro, uphill, false);
			var riders = RankingsHelpers.RidersInRaceOrder(giro);
			var ranking = uphill.EtapeGatesData[1].Ranking.Select(i => riders[i]).ToList();
			Assert.Equal(CyclistType.CLIMBER, ranking.First().StaticData.Type);
			Assert.Equal(CyclistType.SPRINTER, ranking.Last().StaticData.Type);

			RankingsHelpers.SimulateTimeTrial(giro, uphill, true);
			EtapeGateData finish = uphill.EtapeGatesData[1];
			foreach (TeamData team in giro.TourTeams)
			{
				var times = finish.Ranking.Select((rider, rank) => new { rider, time = finish.CyclistsTime[rank] }).Where(r => team.Cyclists.Contains(riders[r.rider])).Select(r => r.time).Distinct();
				Assert.Single(times);
			}
		}
	}
}
