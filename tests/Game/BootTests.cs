using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenvaLin.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Services;
using TdF.Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Selrolor.Tests.Game
{
	/// Job P1: the program's start, from the boot scene to the hub, and the rules the boot rests on.
	public class BootTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;

		public BootTests(ServerFixture server)
		{
			this.server = server;
			server.Reset();
			NewProcess();
			Application.persistentDataPath = Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "files");
		}

		/// The game started again on the same device: the engine and the scenes anew, the saved data kept.
		internal static void NewProcess()
		{
			Engine.Reset();
			// The draws repeat from run to run (the engine seeds its generator anew at each launch).
			UnityEngine.Random.InitState(12345);
			Program.RegisterScenes();
			// The hub's once-a-launch checks run again.
			foreach (System.Reflection.FieldInfo launched in typeof(MainScreen).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
				launched.SetValue(null, false);
		}

		internal static MainScreen Boot()
		{
			SceneManager.LoadScene("StartScene");
			MainScreen hub = null;
			Assert.True(Engine.RunUntil(() =>
			{
				hub = UnityEngine.Object.FindObjectOfType<MainScreen>();
				if (hub == null)
					System.Threading.Thread.Sleep(1);
				return hub != null && hub.gameObject.activeInHierarchy;
			}, 20000), "the hub did not open");
			Engine.RunFrames(40);
			return hub;
		}

		private static string Text(Component root, string path)
		{
			return root.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
		}

		[Fact]
		public void P1_StartLogsInLoadsTheDataAndOpensTheHub()
		{
			var hub = Boot();

			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
			Assert.True(Registry.SessionProvider.IsSessionValid);
			Assert.Equal("1", Text(hub, "SeasonNumber"));
			var topUI = UnityEngine.Object.FindObjectOfType<TopUI>();
			Assert.Equal("1000", Text(topUI, "softCurrencyLabel"));
			Assert.Equal("20", Text(topUI, "hardCurrencyLabel"));
			Assert.Equal("Unlocked at level 3", Text(hub, "ClubsTile/Locked/Text"));
			Assert.True(hub.transform.Find("ClubsTile/Locked").gameObject.activeSelf);

			hub.transform.Find("ShopButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			Engine.RunFrames(60);
			Assert.True(UnityEngine.Object.FindObjectOfType<ShopScreen>().gameObject.activeInHierarchy);
		}

		[Fact]
		public void PlayerDataIsSavedToTheProfileAndLoadedBack()
		{
			Boot();
			var state = Singleton<PlayerProfile>.Instance.PlayerStateData;
			int tickets = state.TourTickets;
			state.ConsumeTourTicket(3, true);
			Engine.RunFrames(60);

			NewProcess();
			Boot();
			Assert.Equal(tickets - 3, Singleton<PlayerProfile>.Instance.PlayerStateData.TourTickets);
			Assert.Equal((tickets - 3).ToString(), Text(UnityEngine.Object.FindObjectOfType<TopUI>(), "staminaLabel"));
		}

		[Fact]
		public void SheetRowsBecomeStaticData()
		{
			DownloadedSpreadsheetData.SaveSpreadsheet("tdf_static_levels", new List<object>
			{
				new Dictionary<string, object> { { "Level", 1 }, { "ExpRequiredForNextLevel", 100 }, { "Unlocks", "OneOnOne" } },
				new Dictionary<string, object> { { "Level", 2 }, { "ExpRequiredForNextLevel", 250 }, { "Unlocks", "Clubs" } }
			});
			var levels = SaveHelper.LoadLevelStaticData();
			Assert.Equal(new[] { 100, 250 }, levels.ExpRequiredForNextLevel);
			Assert.Equal(2, levels.LevelRequiredForClubs);
			Assert.Equal(1, levels.LevelRequiredForOneOnOne);

			DownloadedSpreadsheetData.SaveSpreadsheet("tdf_static_jerseys", new List<object> { new Dictionary<string, object> { { "JerseyDataId", 7 }, { "Cost", 0 } } });
			DownloadedSpreadsheetData.SaveSpreadsheet("tdf_static_cyclists", new List<object>
			{
				new Dictionary<string, object> { { "CyclistId", 1 }, { "Name", "Ann" } },
				new Dictionary<string, object> { { "CyclistId", 2 }, { "Name", "Bo" } }
			});
			DownloadedSpreadsheetData.SaveSpreadsheet("tdf_static_teams", new List<object>
			{
				new Dictionary<string, object> { { "TeamId", 3 }, { "Name", "Blue" }, { "JerseyId", 7 }, { "CyclistsIds", new List<object> { 2, 1 } } }
			});
			var team = SaveHelper.LoadStaticTeamsData(SaveHelper.LoadStaticCyclistsData(), SaveHelper.LoadStaticJerseysData()).Single();
			Assert.Equal("Blue", team.Name);
			Assert.Equal(7, team.Jersey.JerseyDataId);
			Assert.Equal(new[] { "Bo", "Ann" }, team.Cyclists.ConvertAll(c => c.Name).ToArray());
		}

		[Fact]
		public void AFailedDownloadTakesTheDownloadersFailurePath()
		{
			var downloader = new GameObject("sheets").AddComponent<BelviniaSheetDownloader>();
			downloader.SetFilesToDownload(new List<string> { "NoSuchSheet" });
			Exception failure = null;
			bool succeeded = false;
			downloader.RunDownloadingProcess(() => succeeded = true, e => failure = e);
			Assert.True(Engine.RunUntil(() =>
			{
				System.Threading.Thread.Sleep(1);
				return succeeded || failure != null;
			}, 20000));
			Assert.False(succeeded);
			Assert.IsType<UndefinedObjectException>(failure);
		}
	}
}
