using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using ExitGames.Client.Photon.Chat;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Selrolor.Social.Clans;
using Selrolor.UI;
using TdF.Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Selrolor.Tests.ServerFixture;

namespace Selrolor.Tests.Clans
{
	/// A server stand-in of its own, seeded with a copy of data/ whose new players start at the clubs' level, past the tutorial,
	/// with 12000 coins.
	public class ClubsServer : ServerFixture
	{
		private static readonly Lazy<string> Data = new Lazy<string>(ClubsData);

		public ClubsServer() : base(Data.Value)
		{
			Game.Server = this;
		}

		private static string ClubsData()
		{
			return EditedData("clubs", delegate(JsonNode item) {
				if ((string)item["label"] == "default")
					item["content"]["properties"] = new JsonObject { ["TutorialStep"] = (int)GlobalTutorialStep.FINISHED,
						["PlayerState"] = "{\"Level\":3,\"RewardedLevel\":3,\"Tickets\":10,\"TicketsRefill\":\"0\",\"LastCompetition\":-1,\"IAPSum\":0,\"IAPDay\":-1,\"IAPTotal\":0,\"Teams\":[],\"Promotions\":[]}" };
				if ((string)item["label"] == "starting_inventory")
					item["content"]["C_SOFT"] = 12000;
			});
		}
	}

	/// The game as its user drives it: boot to the hub, taps, and the other players' doings through the SDK on their own devices.
	public static class Game
	{
		public static ServerFixture Server;

		public static MainScreen Boot()
		{
			Engine.Reset();
			// The draws repeat from run to run (the engine seeds its generator anew at each launch).
			UnityEngine.Random.InitState(12345);
			Application.persistentDataPath = Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "files");
			Program.RegisterScenes();
			SceneManager.LoadScene("StartScene");
			MainScreen hub = null;
			Until(() => (hub = UnityEngine.Object.FindObjectOfType<MainScreen>()) != null && hub.gameObject.activeInHierarchy);
			Engine.RunFrames(40);
			return hub;
		}

		/// The game started anew on a device (a new one, or one that played before), at the hub.
		public static MainScreen BootOn(string device)
		{
			if (device == null)
				Server.Reset();
			else
			{
				PlayerPrefs.FilePath = device;
				Registry.Configure(Server.Url + "/" + ServerFixture.ApplicationId);
			}
			ServerTime.InvalidateServerTime();
			return Boot();
		}

		public static void Until(Func<bool> done)
		{
			Assert.True(Engine.RunUntil(() =>
			{
				System.Threading.Thread.Sleep(1);
				return done();
			}, 20000), "waited in vain");
		}

		public static void Tap(Component owner, string path)
		{
			Transform target = null;
			Until(() => (target = owner.transform.Find(path)) != null && target.gameObject.activeInHierarchy);
			target.GetComponent<Button>().onClick.Invoke();
			Engine.RunFrames(2);
		}

		public static string Text(Component owner, string path)
		{
			return owner.transform.Find(path).GetComponent<TMP_Text>().text;
		}

		public static T View<T>() where T : Component
		{
			T view = null;
			Until(() => (view = UnityEngine.Object.FindObjectOfType<T>()) != null);
			return view;
		}

		/// The rows shown by a list, once the first one came.
		public static List<Transform> Rows(Component list, int atLeast = 1)
		{
			Transform content = list.GetComponent<ScrollRect>().content;
			Until(() => content.Cast<Transform>().Count(r => r.gameObject.activeSelf) >= atLeast);
			Engine.RunFrames(30);
			return content.Cast<Transform>().Where(r => r.gameObject.activeSelf).ToList();
		}

		public static string Popup()
		{
			PopupFadingAnimation popup = null;
			Until(() => (popup = UnityEngine.Object.FindObjectsOfType<PopupFadingAnimation>().FirstOrDefault(p => p.gameObject.activeInHierarchy)) != null);
			return Text(popup, "message");
		}

		/// Another player's doings, on his own device; then back to the user's.
		public static T AsOtherPlayer<T>(Func<T> doings)
		{
			string userDevice = PlayerPrefs.FilePath;
			Server.Reset();
			Run(Registry.SessionProvider.CreateSession());
			T result = doings();
			PlayerPrefs.FilePath = userDevice;
			Registry.Configure(Server.Url + "/" + ServerFixture.ApplicationId);
			return result;
		}

		public static Profile NewPlayer(string name, int trophies = 0)
		{
			return Send(Registry.ProfileRequestFactory.PrepareCreateProfileRequest(new Profile { Name = name, Properties = new Dictionary<string, object> { { "LeagueLevel", trophies } } }));
		}

		public static Clan NewClan(Profile owner, string name, string location, int requiredTrophies = 0)
		{
			var creation = new ClanCreation(owner.Id, name, name.Substring(0, 3), name + " rides", true);
			creation.Properties = new Dictionary<string, object> { { "logo_id", 1 }, { "CountryLocale", location }, { "RequiredTrophies", requiredTrophies } };
			return Send(Registry.ClanRequestFactory.PrepareCreateClanRequest(creation));
		}

		public static void Join(Clan clan, Profile member, int score)
		{
			Send(Registry.ClanRequestFactory.PrepareJoinClanRequest(clan.Id, member.Id));
			Send(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest(clan.Id, member.Id, score));
		}

		public static List<Clan> ClansOf(string profileId)
		{
			return Send(Registry.ClanRequestFactory.PrepareGetProfileClansRequest(profileId)).ToList();
		}
	}

	/// Jobs C1-C12: the clans, from the hub's Clubs tile.
	public class ClanTests : IDisposable
	{
		private readonly ClubsServer server = new ClubsServer();

		public void Dispose()
		{
			server.Dispose();
		}

		private static ClanListController OpenClubs()
		{
			Game.Tap(Game.Boot(), "ClubsTile");
			return Game.View<ClanListController>();
		}

		private static List<string> ClanNames(ClanListController list, int atLeast)
		{
			return Game.Rows(list.transform.Find("ClanBriefList").GetComponent<DynamicScrollerController>(), atLeast).ConvertAll(r => Game.Text(r, "ClanNameView"));
		}

		[Fact]
		public void C1_C2_C12_BrowseSearchAdvancedSearchAndTheClansLeaderboard()
		{
			Game.AsOtherPlayer(() => {
				var anna = Game.NewPlayer("Anna");
				Game.Join(Game.NewClan(anna, "ALPHA", "FRA"), Game.NewPlayer("Bea"), 70);
				Game.NewClan(Game.NewPlayer("Carl"), "BRAVO", "FRA", 500);
				Game.NewClan(Game.NewPlayer("Dan"), "CHARLIE", "GBR");
				return Game.NewClan(Game.NewPlayer("Eve"), "ECHO", "POL");
			});

			// The player's location (the first nationality) has fewer than 20 clans: English-speaking ones, then any, come after.
			ClanListController list = OpenClubs();
			List<string> shown = ClanNames(list, 4);
			Assert.Equal(new[] { "ALPHA", "BRAVO" }, shown.Take(2));
			Assert.Equal(new[] { "CHARLIE", "ECHO" }, shown.Skip(2).Distinct().OrderBy(n => n));

			list.transform.Find("SearchBox").GetComponent<InputField>().text = "cha";
			Game.Tap(list, "Search");
			Assert.Equal("CHARLIE", ClanNames(list, 1)[0]);

			Game.Tap(SceneRoot("ClanList"), "AdvancedSearchButton");
			var search = Game.View<ClanAdvancedSearchController>();
			Engine.RunFrames(30);
			Game.Tap(search, "onlyClansICanJoinButton/button");
			Game.Tap(search, "searchButton");
			list = Game.View<ClanListController>();
			Assert.Equal(new[] { "ALPHA" }, ClanNames(list, 1));

			Game.Tap(list, "ClanLeaderboardButton");
			var leaderboard = Game.View<ClanVsClanLeaderboardController>();
			List<Transform> rows = Game.Rows(leaderboard.transform.Find("clanScoreList"), 4);
			Assert.Equal("1", Game.Text(rows[0], "rank"));
			Assert.Equal("70", Game.Text(rows[0], "score"));
			Assert.Equal(new[] { "70", "0", "0", "0" }, rows.ConvertAll(r => Game.Text(r, "score")));
		}

		private static Transform SceneRoot(string name)
		{
			return SceneManager.GetActiveScene().GetRootGameObjects().First(r => r.name == name).transform;
		}

		[Fact]
		public void C3_C4_C10_ClanDetailWithRankedMembersJoinAndAMembersProfile()
		{
			Game.AsOtherPlayer(() => {
				var clan = Game.NewClan(Game.NewPlayer("Fay", 40), "FOXTROT", "FRA");
				Game.Join(clan, Game.NewPlayer("Gus"), 90);
				return clan;
			});
			ClanListController list = OpenClubs();
			Game.Tap(Game.Rows(list.transform.Find("ClanBriefList"))[0], "ClanInfo");

			var detail = Game.View<ClanDetailController>();
			Game.Until(() => Game.Text(detail, "ClanMembersCount") == "2");
			Assert.Equal("FOXTROT", Game.Text(detail, "ClanName"));
			List<Transform> members = Game.Rows(detail.transform.Find("memberList"), 2);
			Assert.Equal(new[] { "Gus", "Fay" }, members.ConvertAll(m => Game.Text(m, "memberName")));
			Assert.Equal(new[] { "1", "2" }, members.ConvertAll(m => Game.Text(m, "memberRank")));
			Assert.Equal(new[] { "90", "0" }, members.ConvertAll(m => Game.Text(m, "memberTrophyCount")));

			Game.Tap(detail, "JoinButton");
			var chat = Game.View<ClanChatController>();
			Game.Until(() => Game.Text(chat, "ClanName") == "FOXTROT");
			Assert.Equal("FOXTROT", Game.ClansOf(Singleton<PlayerProfile>.Instance.GetProfile().Id).Single().Name);

			Game.Tap(chat, "ClanEfficiencyButton");
			detail = Game.View<ClanDetailController>();
			members = Game.Rows(detail.transform.Find("memberList"), 3);
			members.First(m => Game.Text(m, "memberName") == "Fay").GetComponent<Button>().onClick.Invoke();
			var profile = Game.View<ClanMemberProfileController>();
			Game.Until(() => Game.Text(profile, "memberName") == "Fay");
			Assert.Equal("0", Game.Text(profile, "trophyCount"));
			Assert.Equal("FOXTROT", Game.Text(profile, "clanName"));
		}

		[Fact]
		public void AClansDetailCountsTheMembersWithoutTrophiesPastTheFirstTwenty()
		{
			Game.AsOtherPlayer(() => {
				var clan = Game.NewClan(Game.NewPlayer("Nina"), "NOVEMBER", "FRA");
				for (int i = 1; i < 25; i++)
					Send(Registry.ClanRequestFactory.PrepareJoinClanRequest(clan.Id, Game.NewPlayer("Rookie" + i).Id));
				return clan;
			});
			ClanListController list = OpenClubs();
			Game.Tap(Game.Rows(list.transform.Find("ClanBriefList"))[0], "ClanInfo");
			var detail = Game.View<ClanDetailController>();
			Game.Until(() => Game.Text(detail, "ClanMembersCount") != "");
			Assert.Equal("25", Game.Text(detail, "ClanMembersCount"));
		}

		[Fact]
		public void TheListFallsBackOnOtherLocationsOnlyWhenFewerThanTwentyLocalClans()
		{
			Game.AsOtherPlayer(() => {
				for (int i = 0; i < 20; i++)
					Game.NewClan(Game.NewPlayer("Owner" + i), "LOCAL" + i, "FRA");
				return Game.NewClan(Game.NewPlayer("Zoe"), "FARAWAY", "GBR");
			});
			ClanListController list = OpenClubs();
			ClanNames(list, 20);
			Engine.RunFrames(60);
			List<string> shown = ClanNames(list, 20);
			Assert.Equal(20, shown.Count);
			Assert.DoesNotContain("FARAWAY", shown);
		}

		[Fact]
		public void JoiningNeedsTheClansTrophiesAndRoomInTheClan()
		{
			Game.AsOtherPlayer(() => {
				Game.NewClan(Game.NewPlayer("Lea"), "LIMA", "FRA", 200);
				var full = Game.NewClan(Game.NewPlayer("Max"), "MIKE", "FRA");
				for (int i = 1; i < ClanConstants.MAX_MEMBER_COUNT; i++)
					Game.Join(full, Game.NewPlayer("Rider" + i), i);
				return full;
			});
			ClanListController list = OpenClubs();
			List<Transform> rows = Game.Rows(list.transform.Find("ClanBriefList"), 2);
			foreach (string clan in new[] { "LIMA", "MIKE" })
			{
				Game.Tap(rows.First(r => Game.Text(r, "ClanNameView") == clan), "ClanInfo");
				var detail = Game.View<ClanDetailController>();
				Game.Tap(detail, "JoinButton");
				Assert.Equal(clan == "LIMA" ? "You need more trophies to join this clan." : "This clan is full.", Game.Popup());
				Engine.RunFrames(30);
				Assert.Empty(Game.ClansOf(Singleton<PlayerProfile>.Instance.GetProfile().Id));
				Game.Tap(detail.transform.parent, "CloseButton");
			}
		}

		[Fact]
		public void C9_ChatShowsTheHistoryPostsAndGetsAnotherMembersMessageLive()
		{
			var hugo = Game.AsOtherPlayer(() => {
				var player = Game.NewPlayer("Hugo");
				var clan = Game.NewClan(player, "HOTEL", "FRA");
				Send(Registry.MessageRequestFactory.PrepareSendMessageRequest(new MessageCreation { SenderProfileId = player.Id, Destination = clan.Id,
					Body = "Welcome aboard", DeliveryMode = MessageDeliveryModes.Message, Properties = new Dictionary<string, object> { { "message_name", "Hugo" } } }));
				return player;
			});
			var clanId = Game.ClansOf(hugo.Id).Single().Id;
			Game.Boot();
			Send(Registry.ClanRequestFactory.PrepareJoinClanRequest(clanId, Singleton<PlayerProfile>.Instance.GetProfile().Id));
			Game.Tap(Game.View<MainScreen>(), "ClubsTile");
			Game.Tap(SceneRoot("ClanList"), "MyClanButton");

			var chat = Game.View<ClanChatController>();
			var list = chat.transform.Find("ClanChatList");
			Assert.Equal("Welcome aboard", Game.Text(Game.Rows(list)[0], "message"));
			Assert.Equal("Hugo", Game.Text(Game.Rows(list)[0], "titleContainer/title"));
			Assert.Equal(0f, list.GetComponent<ScrollRect>().verticalNormalizedPosition);

			chat.PostMessage.text = "Hi all";
			chat.PostMessage.onEndEdit.Invoke(chat.PostMessage.text);
			Assert.Equal("Hi all", Game.Text(Game.Rows(list, 2)[1], "message"));
			Game.Until(() => chat.PostMessage.interactable);
			Assert.Contains(Send(Registry.MessageRequestFactory.PrepareGetIncomingMessagesRequest(new Criteria())), m => m.Body == "Hi all" && m.Destination == clanId);

			var hugosChat = new ChatClient(new Listener());
			hugosChat.Connect(ClanConstants.PHOTON_CHAT_APP_ID, ClanConstants.PHOTON_CHAT_VERSION, new AuthenticationValues(hugo.Id));
			hugosChat.Service();
			hugosChat.Subscribe(new[] { clanId });
			hugosChat.PublishMessage(clanId, JsonUtility.ToJson(new ClanChatMessageData(hugo.Id, "Hugo", "Race tonight?", true, DateTime.Now)), false);
			Transform live = Game.Rows(list, 3)[2];
			Assert.Equal("Race tonight?", Game.Text(live, "message"));
			Assert.Equal("Hugo", Game.Text(live, "titleContainer/title"));

			Game.Tap(chat, "clanLeaderboardButton");
			Game.View<ClanVsClanLeaderboardController>();
		}

		private class Listener : IChatClientListener
		{
			public void OnChatStateChange(ChatState state) { }
			public void OnConnected() { }
			public void OnDisconnected() { }
			public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
			public void OnSubscribed(string[] channels, bool[] results) { }
			public void OnUnsubscribed(string[] channels) { }
		}

		[Fact]
		public void C6_C7_C8_C11_CreateAClanWithItsLogoAndLocationThenKickAMember()
		{
			Game.Tap(OpenClubs().transform.parent, "CreateButton");
			var create = Game.View<CreateClan>();
			Engine.RunFrames(30);
			Game.Tap(create, "browseClanLogosButton");
			Game.Until(() => UnityEngine.Object.FindObjectsOfType<ClanLogoButton>().Length == 16);
			UnityEngine.Object.FindObjectsOfType<ClanLogoButton>()[5].GetComponent<Button>().onClick.Invoke();
			Game.Tap(create, "BrowseLocationsButton");
			Game.Until(() => UnityEngine.Object.FindObjectsOfType<ClanLocationButton>().Length > 0);
			UnityEngine.Object.FindObjectsOfType<ClanLocationButton>().First(b => b.GetComponentInChildren<TMP_Text>().text == "GBR").GetComponent<Button>().onClick.Invoke();
			Engine.RunFrames(2);
			Assert.Null(UnityEngine.Object.FindObjectOfType<ClanLocationSelection>());
			Assert.Equal("GBR", Game.Text(create, "clanLocationCarousel/elementText"));

			create.transform.Find("clanNameInput").GetComponent<InputField>().text = "India Riders";
			create.transform.Find("clanDescriptionInput").GetComponent<InputField>().text = "Fast and friendly";
			Game.Tap(create, "clanCreationButton");
			var chat = Game.View<ClanChatController>();
			Game.Until(() => Game.Text(chat, "ClanName") == "INDIA RIDERS");
			Assert.Equal("Our clan is open. Welcome!", Game.Text(Game.Rows(chat.transform.Find("ClanChatList"))[0], "message"));
			Assert.Equal("2000", Game.Text(UnityEngine.Object.FindObjectOfType<TopUI>(), "softCurrencyLabel"));
			string me = Singleton<PlayerProfile>.Instance.GetProfile().Id;
			Clan clan = Game.ClansOf(me).Single();
			Assert.Equal(5L, Convert.ToInt64(clan.Properties["logo_id"]));
			Assert.Equal("GBR", clan.Properties["CountryLocale"]);

			var jack = Game.AsOtherPlayer(() => {
				var player = Game.NewPlayer("Jack");
				Game.Join(clan, player, 10);
				return player;
			});
			Game.Tap(chat, "ClanEfficiencyButton");
			var detail = Game.View<ClanDetailController>();
			Transform jacksRow = Game.Rows(detail.transform.Find("memberList"), 2).First(m => Game.Text(m, "memberName") == "Jack");
			Game.Tap(jacksRow, "kickOutButton");
			Game.Tap(detail, "kickOutPanel/confirmKickoutButton");
			Assert.False(jacksRow.Find("kickOutButton").gameObject.activeSelf);
			Assert.True(jacksRow.Find("pendingKickImage").gameObject.activeSelf);
			Assert.Equal(jack.Id, Singleton<PlayerProfile>.Instance.GetPropertyAsString("ClansKickedOutList"));
		}

		[Fact]
		public void C5_AnOwnerClosesHisClanOnlyWhenAloneAndWithTooFewCoinsCreatesNone()
		{
			Game.Boot();
			var me = Singleton<PlayerProfile>.Instance.GetProfile();
			Clan clan = Game.NewClan(me, "JULIET", "FRA");
			ClanSystem.SetAsClanOwner();
			var kim = Game.AsOtherPlayer(() => {
				var player = Game.NewPlayer("Kim");
				Game.Join(clan, player, 0);
				return player;
			});
			Send(Registry.InventoryRequestFactory.PrepareModifyInventoryRequest(new ModificationOrder { ProfileId = me.Id, IdempotencyId = Guid.NewGuid().ToString(),
				ToRemove = new ItemsCollection { { "C_SOFT", 11000 } } }));
			Game.Tap(Game.View<MainScreen>(), "ClubsTile");
			Game.Tap(SceneRoot("ClanList"), "MyClanButton");
			var chat = Game.View<ClanChatController>();
			Game.Until(() => Game.Text(chat, "LeaveButton/abandonClanText") == "Close the clan" && Game.Text(chat, "ClanName") == "JULIET");

			Game.Tap(chat, "LeaveButton");
			Game.Until(() => chat.transform.Find("cannotCloseClanPopup").gameObject.activeSelf);
			Game.Tap(chat, "cannotCloseClanPopup/cannotCloseClanConfirmationButton");

			Game.AsOtherPlayer(() => Send(Registry.ClanRequestFactory.PrepareLeaveClanRequest(clan.Id, kim.Id)));
			Game.Tap(chat, "LeaveButton");
			ClanListController list = Game.View<ClanListController>();
			Assert.Empty(Game.ClansOf(me.Id));
			Assert.Empty(Send(Registry.ClanRequestFactory.PrepareGetClansRequest(new Criteria())).Where(c => c.Name == "JULIET"));

			Game.Tap(SceneRoot("ClanList"), "CreateButton");
			var create = Game.View<CreateClan>();
			Engine.RunFrames(30);
			create.transform.Find("clanNameInput").GetComponent<InputField>().text = "Kilo";
			create.transform.Find("clanDescriptionInput").GetComponent<InputField>().text = "Too poor";
			Game.Tap(create, "clanCreationButton");
			Assert.Equal("You need more coins to create a clan.", Game.Popup());
			Assert.Empty(Game.ClansOf(me.Id));
		}
	}
}
