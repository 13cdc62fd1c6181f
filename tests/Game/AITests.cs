using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenvaLin.ResourcesManagement;
using UnityEngine;
using Xunit;

namespace Selrolor.Tests.Game
{
	/// A server stand-in of its own, seeded with a copy of data/ whose network files a test may change.
	public class NetworksServer : ServerFixture
	{
		public static readonly string Data = Path.Combine(Path.GetTempPath(), "selrolor-networks-" + Guid.NewGuid().ToString("N"));

		public NetworksServer() : base(CopyData(DataPastTheTutorial, Data))
		{
		}

		public static string NetworkFile(CyclistAIObjectiveType type)
		{
			return Path.Combine(Data, "files", CyclistAIObjectiveTypeHelpers.GetCyclistAIObjectiveFileName(type) + ".eg");
		}
	}

	/// Jobs G4 and G5: the AI teams' objectives and their riders' decisions from the downloaded networks, the AI debug log;
	/// and the rules they rest on.
	public class AITests : IClassFixture<NetworksServer>
	{
		private const long FlatStage = 100101;
		private const long MountainStage = 100103;

		public AITests(NetworksServer server)
		{
			server.Reset();
			Engine.Reset();
			// The draws repeat from run to run (the engine seeds its generator anew at each launch).
			UnityEngine.Random.InitState(12345);
			Program.RegisterScenes();
			Application.persistentDataPath = Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "files");
			// A new process: no network loaded yet; the server's network files as data/ has them.
			DownloadedEncogData.ClearData();
			DownloadedEncogData.NeuralNetworksLoaded = false;
			foreach (string file in Directory.GetFiles(Path.Combine(ServerFixture.RepositoryRoot, "data", "files")).Where(f => f.EndsWith(".eg") || f.EndsWith("StartFiles.json")))
				File.Copy(file, Path.Combine(NetworksServer.Data, "files", Path.GetFileName(file)), true);
		}

		private static List<Team> AITeams
		{
			get { return GameplayController.Instance.Teams.FindAll(t => !t.Data.IsPlayerTeam); }
		}

		private static string[] Log(Team team)
		{
			return Singleton<AIDebugManager>.Instance.GetLogsForTeam(team).Split('\n');
		}

		[Fact]
		public void G4_G5_TheAITeamsRideToTheirObjectivesOnTheirNetworksAndTheLogKeepsTheirDecisions()
		{
			RaceTests.StartStage(FlatStage, true);
			GameplayController race = GameplayController.Instance;
			Assert.True(DownloadedEncogData.NeuralNetworksLoaded);
			Assert.Equal(new[] { CyclistAIObjectiveType.FOCUS_ON_POINTS, CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT, CyclistAIObjectiveType.FOCUS_ON_POINTS, CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT },
				AITeams.Select(t => t.Objective.Type).ToArray());
			Team points = AITeams[0];
			Assert.Equal(GoalType.GatherSprintPoints, points.StrategyExecutor.ExecutorStrategy.Objective.Type);
			Assert.Equal("Sprint de Loudéac", AIManager.GetPointOfInterest(points.Objective, points.Cyclists[3]).Data.StaticData.Name);
			Assert.Null(race.Teams[0].Network);

			race.SetFastForwardingSpeed(4f);
			RaceTests.RunToTheResult();
			// The sprint's points go to a points team, whose rider sprinted for them (his teammates with him) as its network decided.
			Cyclist winner = race.Cyclists.Find(c => c.AssignedId == race.Map.SprintGates[0].Data.Ranking[0]);
			Assert.Equal(CyclistAIObjectiveType.FOCUS_ON_POINTS, winner.Team.Objective.Type);
			Assert.Contains(Log(winner.Team), m => m.Contains(": SprintingWithTeammate toward Sprint de Loudéac ("));
			Assert.StartsWith("[T#" + winner.Team.Data.StaticData.TeamId + "][" + winner.Team.StrategyExecutor.Data.Name + "] FOCUS_ON_POINTS with tdf2016_static_cyclist_strategy_points v1", Log(winner.Team)[0]);
			Assert.Contains(Log(AITeams[1]), m => m.Contains(": SlowGroupAhead toward Rennes"));
			AIDebugWindow window = Singleton<AIDebugManager>.Instance.Window;
			Assert.Equal(Singleton<AIDebugManager>.Instance.GetAllLogs(), window.OutputLog.text);
			Assert.Equal(5, window.Inputs.text.Split(' ').Length);
			Assert.Equal(9, window.Outputs.text.Split(' ').Length);
		}

		[Fact]
		public void ObjectivesFollowTheStageTypeAndTheTeamIndex()
		{
			CompetitionStateData competition = RaceTests.StartStage(MountainStage, true);
			Assert.Equal(new[] { CyclistAIObjectiveType.FOCUS_ON_MOUNTAIN_POINTS, CyclistAIObjectiveType.WIN_BY_ESCAPE, CyclistAIObjectiveType.FOCUS_ON_MOUNTAIN_POINTS, CyclistAIObjectiveType.WIN_BY_ESCAPE },
				AITeams.Select(t => t.Objective.Type).ToArray());
			Team mountain = AITeams[0];
			Assert.Equal(GoalType.GatherMountainPoints, mountain.StrategyExecutor.ExecutorStrategy.Objective.Type);
			Assert.Equal("Col du Glandon", AIManager.GetPointOfInterest(mountain.Objective, mountain.Cyclists[0]).Data.StaticData.Name);
			Assert.Same(GameplayController.Instance.Map.FinishingLine, AIManager.GetPointOfInterest(AITeams[1].Objective, AITeams[1].Cyclists[0]));
			// The player's team: the stage's objective (its mountain points) decides.
			Assert.Equal(CyclistAIObjectiveType.FOCUS_ON_MOUNTAIN_POINTS, AIManager.SelectObjectiveForTeam(competition.PlayerTeam, competition.GetSelectedEtapeData()).Type);
			EtapeData flat = competition.EtapesDataList.Find(e => e.StaticData.EtapeId == FlatStage);
			Assert.Equal(new[] { CyclistAIObjectiveType.FOCUS_ON_POINTS, CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT },
				AITeams.Take(2).Select(t => AIManager.SelectObjectiveForTeam(t.Data, flat).Type).ToArray());

			RaceTests.RunSeconds(60f);
			Assert.Contains(Log(AITeams[1]), m => m.Contains(": EscapingPeloton toward Alpe d'Huez"));
			Assert.Contains(Log(mountain), m => m.Contains(": EscapingPeloton toward Col du Glandon"));
		}

		/// A network file changed on the server changes the decisions; one that is malformed or missing leaves its teams'
		/// riders following, and the race runs on.
		[Fact]
		public void ChangedMalformedAndMissingNetworkFiles()
		{
			// The points network's chase output (id 5) always wins; the final sprint's is cut short; the mountain points' is gone.
			string[] lines = File.ReadAllLines(NetworksServer.NetworkFile(CyclistAIObjectiveType.FOCUS_ON_POINTS));
			string[] weights = lines[18].Substring("weights=".Length).Split(',');
			weights[5 * 7 + 6] = "10";
			lines[18] = "weights=" + string.Join(",", weights);
			File.WriteAllLines(NetworksServer.NetworkFile(CyclistAIObjectiveType.FOCUS_ON_POINTS), lines);
			File.WriteAllLines(NetworksServer.NetworkFile(CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT), File.ReadAllLines(NetworksServer.NetworkFile(CyclistAIObjectiveType.WIN_BY_FINAL_SPRINT)).Take(15));
			string startFiles = Path.Combine(NetworksServer.Data, "files", "StartFiles.json");
			File.WriteAllLines(startFiles, File.ReadAllLines(startFiles).Where(l => !l.Contains("mountain_points")).Select(l => l.Contains("strategy_points") ? l.TrimEnd(',') : l));

			RaceTests.StartStage(FlatStage, true);
			Assert.Null(DownloadedEncogData.LoadNeuralNetwork("tdf2016_static_cyclist_strategy_mountain_points"));
			Assert.NotNull(DownloadedEncogData.LoadNeuralNetwork("tdf2016_static_cyclist_strategy_escape"));
			Assert.Null(AITeams[1].Network);
			GameplayController.Instance.SetFastForwardingSpeed(4f);
			RaceTests.RunToTheResult();

			Assert.Equal(new[] { "[T#2][Paolo Ferrante] WIN_BY_FINAL_SPRINT: no network tdf2016_static_cyclist_strategy_final_sprint, the riders follow" }, Log(AITeams[1]));
			// Only the last 20 decisions stay, the first (the objective) gone.
			string[] log = Log(AITeams[0]);
			Assert.Equal(AIDebugManager.MAX_MSGS, log.Length);
			Assert.All(log, m => Assert.Contains(": SlowGroupAhead toward Sprint de Loudéac", m));
		}

		/// A 2-2-2 network, its weights in Encog's flat order (the output layer's first, the bias last for each neuron), on
		/// the inputs its flags keep (2 of 16): h1 = s(2*1 - 4*0.5 + 0) = 0.5, h2 = s(1*1 + 2*0.5 - 2) = 0.5,
		/// o1 = s(4*0.5 - 2*0.5 - 1) = 0.5, o2 = s(2*0.5 + 2*0.5 + 0) = s(2) = 0.8808.
		[Fact]
		public void AKnownNetworkFileComputesTheValuesWorkedOutByHand()
		{
			var lines = new List<string>(new string[28]);
			lines[12] = "layerFeedCounts=2,2,2";
			lines[18] = "weights=4,-2,-1,2,2,0,2,-4,0,1,2,-2";
			lines[26] = "exampleInput v7";
			lines[27] = "-1,1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,0.5";
			BasicNetworkContainer container = EgReader.LoadNeuralNetwork(string.Join("\n", lines));

			Assert.Equal("7", container.Version);
			Assert.Equal(new[] { 1, 15 }, Enumerable.Range(0, CyclistNPC.NETWORK_INPUTS).Where(i => container.InputsList[i]).ToArray());
			double[] output = new double[2];
			container.BasicNetwork.Compute(new[] { 1d, 0.5d }, output);
			Assert.Equal(0.5, output[0], 6);
			Assert.Equal(0.8808, output[1], 4);
			// The demo network's 61 weights are those of its 4:B-5:B-5:B-1 layers.
			new NeuralNetwork();
		}
	}
}
