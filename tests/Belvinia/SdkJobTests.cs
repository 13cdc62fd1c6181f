using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Xunit;
using static Selrolor.Tests.ServerFixture;

namespace Selrolor.Tests.Belvinia
{
	/// The SDK's jobs (S1-S14), each called through Registry as the game calls it, against the server stand-in.
	public class SdkJobTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;

		public SdkJobTests(ServerFixture server)
		{
			this.server = server;
			server.Reset();
		}

		private static Profile NewPlayer(string name)
		{
			Run(Registry.SessionProvider.CreateSession());
			Assert.True(Registry.SessionProvider.IsSessionValid, Convert.ToString(Registry.SessionProvider.SessionCreationError));
			return Send(Registry.ProfileRequestFactory.PrepareCreateProfileRequest(new Profile { Name = name, Properties = new Dictionary<string, object> { { "level", 1 } } }));
		}

		private static string NewKey()
		{
			return Guid.NewGuid().ToString("N");
		}

		[Fact]
		public void S1_TemporaryAccountSessionOAuthLinkAndMerge()
		{
			Run(Registry.SessionProvider.CreateSession());
			var session = Registry.SessionProvider.Session;
			Assert.NotNull(session.AccountId);
			Assert.Equal(session.Id, Send(Registry.SessionRequestFactory.PrepareProbeSessionRequest(session.Id)).Id);

			var facebook = new MobileOAuthLoginData(OAuthProviders.Facebook, "fb-100", "token");
			Run(Registry.AccountPersistenceManager.PersistAccount(facebook));
			Assert.Null(Registry.AccountPersistenceManager.PersistError);
			var links = Send(Registry.OAuthRequestFactory.PrepareGetAuthenticationsRequest(new Criteria()));
			Assert.Equal(OAuthProviders.Facebook, links.Single().Provider);

			server.Reset();
			var merger = new LocalToOtherPogressMerger(Registry.SessionProvider, new PlayerPrefsCredentialSource(), Registry.OAuthRequestFactory);
			Run(merger.Merge(new MobileOAuthLoginData(OAuthProviders.Facebook, "fb-100", "token") { AutoCreateAccount = false }));
			Assert.Null(merger.MergeError);
			Assert.Equal(session.AccountId, Registry.SessionProvider.Session.AccountId);

			var stranger = new LocalToOtherPogressMerger(Registry.SessionProvider, new PlayerPrefsCredentialSource(), Registry.OAuthRequestFactory);
			Run(stranger.Merge(new MobileOAuthLoginData(OAuthProviders.Facebook, "fb-unknown", "token") { AutoCreateAccount = false }));
			Assert.IsType<UndefinedObjectException>(stranger.MergeError);
		}

		/// A merge whose progress can't be read stops there: the other account keeps its Facebook link and nothing is applied.
		[Fact]
		public void S1_AMergeStopsWhenTheProgressCannotBeRead()
		{
			Run(Registry.SessionProvider.CreateSession());
			Run(Registry.AccountPersistenceManager.PersistAccount(new MobileOAuthLoginData(OAuthProviders.Facebook, "fb-300", "token")));
			server.Reset();
			Run(Registry.SessionProvider.CreateSession());
			EmailPasswordLoginData guest;
			Assert.True(new PlayerPrefsCredentialSource().Load(out guest));

			var otherToLocal = new UnreadableOtherToLocal();
			Run(otherToLocal.Merge(new MobileOAuthLoginData(OAuthProviders.Facebook, "fb-300", "token")));
			var userManaged = new UnreadableUserManaged();
			Run(userManaged.ResumeMerging(new MobileOAuthLoginData(OAuthProviders.Facebook, "fb-300", "token"), guest));
			var localToOther = new UnreadableLocalToOther();
			Run(localToOther.Merge(new MobileOAuthLoginData(OAuthProviders.Facebook, "fb-300", "token") { AutoCreateAccount = false }));

			Assert.All(new IProgressMerger[] { otherToLocal, userManaged, localToOther }, m => Assert.Equal("unreadable", m.MergeError.Message));
			Assert.False(otherToLocal.Applied || userManaged.Applied || localToOther.Applied);
			Run(Registry.SessionProvider.CreateSession());
			Assert.Equal(OAuthProviders.Facebook, Send(Registry.OAuthRequestFactory.PrepareGetAuthenticationsRequest(new Criteria())).Single().Provider);
		}

		private class UnreadableOtherToLocal : OtherToLocalProgressMerger
		{
			public bool Applied;
			public UnreadableOtherToLocal() : base(Registry.SessionProvider, new PlayerPrefsCredentialSource(), Registry.OAuthRequestFactory, OAuthProviders.Facebook) { }
			public override IEnumerator FetchAccountProgress() { MergeError = new Exception("unreadable"); yield break; }
			public override IEnumerator ApplyProgress() { Applied = true; yield break; }
		}

		private class UnreadableUserManaged : UserManagedProgressMerger
		{
			public bool Applied;
			public UnreadableUserManaged() : base(Registry.SessionProvider, new PlayerPrefsCredentialSource(), Registry.OAuthRequestFactory, OAuthProviders.Facebook) { }
			public override IEnumerator FetchAccountProgress() { MergeError = new Exception("unreadable"); yield break; }
			public override IEnumerator ApplyProgress() { Applied = true; yield break; }
		}

		private class UnreadableLocalToOther : LocalToOtherPogressMerger
		{
			public bool Applied;
			public UnreadableLocalToOther() : base(Registry.SessionProvider, new PlayerPrefsCredentialSource(), Registry.OAuthRequestFactory) { }
			public override IEnumerator FetchAccountProgress() { MergeError = new Exception("unreadable"); yield break; }
			public override IEnumerator ApplyProgress() { Applied = true; yield break; }
		}

		[Fact]
		public void S2_Profiles()
		{
			var rider = NewPlayer("Rider");
			var accountId = Registry.SessionProvider.Session.AccountId;
			Assert.Equal(accountId, rider.AccountId);
			Assert.Equal(1000u, Coins(rider));

			Assert.Equal("Rider", Send(Registry.ProfileRequestFactory.PrepareGetProfileRequest(rider.Id)).Name);
			Send(Registry.ProfileRequestFactory.PrepareUpdateProfileRequest(rider.Id,
				new Profile { Name = "Climber", Properties = new Dictionary<string, object> { { "level", 2 } } }));
			var criteria = new ProfileCriteria();
			criteria.SetFieldFilter(ProfileFields.Id, new List<string> { rider.Id });
			var found = Send(Registry.ProfileRequestFactory.PrepareGetProfilesRequest(criteria)).Single();
			Assert.Equal("Climber", found.Name);
			Assert.Equal(2, found.Properties["level"]);
			Assert.Equal(1u, Send(Registry.ProfileRequestFactory.PrepareCountProfilesRequest(criteria)));
			Assert.Single(Send(Registry.ProfileRequestFactory.PrepareGetProfilesRequest(accountId)));

			Send(Registry.ProfileRequestFactory.PrepareDeleteProfileRequest(rider.Id));
			Assert.IsType<UndefinedObjectException>(Fail(Registry.ProfileRequestFactory.PrepareGetProfileRequest(rider.Id)));
		}

		[Fact]
		public void S3_ScoresLeaderboardsAndLeagues()
		{
			var first = NewPlayer("First");
			Send(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest("stage-1", first.Id, 50));
			server.Reset();
			var second = NewPlayer("Second");
			Send(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest("stage-1", second.Id, 80));
			Send(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest("stage-1", second.Id, 70));

			var scores = Send(Registry.ScoreRequestFactory.PrepareGetScoresRequest(new ScoreFilteringParameters
			{
				LeaderboardId = "stage-1", WithProfileData = new[] { "name" }
			}));
			Assert.Equal(new int?[] { 80, 50 }, scores.Select(s => s.Value).ToArray());
			Assert.Equal(1, scores[0].Rank);
			Assert.Equal("Second", scores[0].Profile.Name);
			Assert.Equal(2u, Send(Registry.ScoreRequestFactory.PrepareGetScoresCountRequest("stage-1")));
			Assert.Equal(2, Send(Registry.ScoreRequestFactory.PrepareGetScoreRequest("stage-1", first.Id)).Rank);

			var weekly = Send(Registry.ScheduledLeaderboardRequestFactory.PrepareGetLeaderboardByNameRequest("weekly"));
			Assert.True(weekly.Properties.IntervalDays > 0);
			Send(Registry.LeaguesRequestFactory.PrepareSubmitScoreChangeRequest(second.Id, 15));
			Assert.NotNull(Send(Registry.LeaguesRequestFactory.PrepareGetCurrentLeagueRequest(second.Id)).Name);
		}

		[Fact]
		public void S4_ClansMembersInvitationsAndClanScores()
		{
			var owner = NewPlayer("Owner");
			var clan = Send(Registry.ClanRequestFactory.PrepareCreateClanRequest(new ClanCreation(owner.Id, "Peloton", "PEL", "fast", true)
			{
				Properties = new Dictionary<string, object> { { "location", "FR" } }
			}));
			Assert.Equal(1u, clan.MembersCount);
			Send(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest(clan.Id, owner.Id, 30));

			server.Reset();
			var rider = NewPlayer("Rider");
			var search = new Criteria();
			search.SetFieldSearch(ClanFields.Name, "pelo");
			search.SetPropertyFilter("location", "FR");
			Assert.Equal(clan.Id, Send(Registry.ClanRequestFactory.PrepareGetClansRequest(search)).Single().Id);

			Send(Registry.ClanRequestFactory.PrepareJoinClanRequest(clan.Id, rider.Id));
			Send(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest(clan.Id, rider.Id, 12));
			var members = Send(Registry.ClanRequestFactory.PrepareGetClanMembersRequest(clan.Id));
			Assert.Equal(ClanRoles.Owner, members.Single(m => m.ProfileId == owner.Id).Role);
			Assert.Equal(clan.Id, Send(Registry.ClanRequestFactory.PrepareGetProfileClansRequest(rider.Id)).Single().Id);
			var clanScore = Send(Registry.ClanLeaderboardRequestFactory.PrepareGetClanScoreRequest(clan.Id));
			Assert.Equal(42, clanScore.Value);

			Send(Registry.ClanRequestFactory.PrepareLeaveClanRequest(clan.Id, rider.Id));
			Assert.Single(Send(Registry.ClanRequestFactory.PrepareGetClanMembersRequest(clan.Id)));
			var invitation = Send(Registry.ClanInvitationRequestFactory.PrepareCreateInvitationRequest(owner.Id, rider.Id));
			Assert.Equal(clan.Id, Send(Registry.ClanInvitationRequestFactory.PrepareGetIncomingInvitationsRequest(rider.Id)).Single().ClanId);
			Send(Registry.ClanInvitationRequestFactory.PrepareAcceptInvitationRequest(rider.Id, invitation.Id));
			Assert.Equal(2, Send(Registry.ClanRequestFactory.PrepareGetClanMembersRequest(clan.Id)).Count);
		}

		private static uint Coins(Profile player)
		{
			return Send(Registry.InventoryRequestFactory.PrepareGetInventoryRequest(player.Id)).Items["C_SOFT"];
		}

		[Fact]
		public void S5_InventoryExchangeAndTransactions()
		{
			var player = NewPlayer("Buyer");
			Send(Registry.InventoryRequestFactory.PrepareRemoveFromInventoryRequest(player.Id, new ItemsCollection { { "C_SOFT", 100 } }, NewKey()));
			var modified = Send(Registry.InventoryRequestFactory.PrepareModifyInventoryRequest(new ModificationOrder
			{
				ProfileId = player.Id, IdempotencyId = NewKey(),
				ToAdd = new ItemsCollection { { "C_TrainConfig_Sprint", 1 } }, ToRemove = new ItemsCollection { { "C_SOFT", 50 } }
			}));
			Assert.Equal(850u, modified.Items["C_SOFT"]);

			var buy = BuyOrder.CreatePackageBuyOrder();
			buy.ProfileId = player.Id;
			buy.PurchasableLabel = "TrainingPack";
			buy.RequestedPrice = new Price { { "C_SOFT", 150 } };
			Assert.Equal("TrainingPack", Send(Registry.ExchangeRequestFactory.PrepareBuyRequest(buy, NewKey())).Properties.PurchasableLabel);
			var sell = new SellOrder { ProfileId = player.Id, ItemLabel = "C_TrainConfig_Sprint", RequestedPrice = new Price { { "C_SOFT", 40 } } };
			Send(Registry.ExchangeRequestFactory.PrepareSellRequest(sell, NewKey()));

			var inventory = Send(Registry.InventoryRequestFactory.PrepareGetInventoryRequest(player.Id));
			Assert.Equal(740u, inventory.Items["C_SOFT"]);
			Assert.Equal(2u, inventory.Items["C_TrainConfig_Sprint"]);
			var transactions = Send(Registry.TransactionRequestFactory.PrepareGetPlayersTransactionsRequest(player.Id));
			Assert.Contains("Buy", transactions.Select(t => t.Type));
			Assert.Contains("Sell", transactions.Select(t => t.Type));
			var byId = new Criteria();
			byId.SetFieldFilter(TransactionFields.Id, transactions[1].Id);
			Assert.Equal(transactions[1].Id, Send(Registry.TransactionRequestFactory.PrepareGetTransactionsRequest(byId)).Single().Id);
		}

		[Fact]
		public void S6_ItemUpgrades()
		{
			var player = NewPlayer("Trainer");
			var upgradePrice = new UpgradePrice { Price = new Price { { "C_SOFT", 20 } }, BaseSpeedupPrice = new Price { { "C_SOFT", 10 } }, DurationSeconds = 60 };
			var upgrade = Send(Registry.ItemUpgradeRequestFactory.PrepareStartUpgradeRequest(
				new UpgradeOrder { ProfileId = player.Id, ItemLabel = "C_TrainConfig_Sprint", UpgradePrice = upgradePrice }, NewKey()));
			Assert.Equal(60, (upgrade.EndDate - upgrade.StartDate).TotalSeconds, 0);
			Assert.Equal(980u, Coins(player));

			var criteria = new Criteria();
			criteria.SetFieldFilter(ItemUpgradeFields.ProfileId, player.Id);
			Assert.Single(Send(Registry.ItemUpgradeRequestFactory.PrepareGetOngoingItemUpgradesRequest(criteria)));
			Assert.IsType<PlatformException>(Fail(Registry.ItemUpgradeRequestFactory.PrepareFinishUpgradeRequest(upgrade.Id)));
			Send(Registry.ItemUpgradeRequestFactory.PrepareSpeedupUpgradeRequest(upgrade.Id, new Price { { "C_SOFT", 10 } }));
			Assert.InRange(Coins(player), 970u, 979u);
			Assert.Equal(1u, Send(Registry.InventoryRequestFactory.PrepareGetInventoryRequest(player.Id)).Items["C_TrainConfig_Sprint"]);
		}

		[Fact]
		public void S7_GachaDraws()
		{
			var player = NewPlayer("Gambler");
			var single = Send(Registry.GachaRequestFactory.PrepareDrawRequest(new DrawParameters
			{
				IdempotencyId = NewKey(), ProfileId = player.Id, GachaName = "BasicGacha",
				Price = new DrawPrice { Draws = 1, Price = new Price { { "C_SOFT", 50 } } }
			}));
			Assert.Single(single.Properties.Rewards);
			var multiple = Send(Registry.GachaRequestFactory.PrepareDrawRequest(new MultiDrawParameters
			{
				IdempotencyId = NewKey(), ProfileId = player.Id,
				GachasToDraw = new List<MultiDrawParameters.DrawInfo> { new MultiDrawParameters.DrawInfo
				{
					GachaName = "BasicGacha", Price = new DrawPrice { Draws = 5, Price = new Price { { "C_SOFT", 200 } } }
				} }
			}));
			Assert.Equal(5, multiple.Properties.Rewards.Count);
		}

		[Fact]
		public void S8_InAppPurchasesAnswerUnpaid()
		{
			var player = NewPlayer("Payer");
			var started = Send(Registry.IAPGoogleRequestFactory.PrepareStartRequest(player.Id, "TrainingPack"));
			var receipt = new IAPValidationDataGoogle("{\"orderId\":\"1\"}", "signature",
				new IAPFulfillmentReference { TransactionId = started.Id, PriceReal = "0.99" });
			var refused = Assert.IsType<PlatformException>(Fail(Registry.IAPGoogleRequestFactory.PrepareBuyRequest(receipt)));
			Assert.Equal(402u, refused.StatusCode);
			Assert.IsType<PlatformException>(Fail(Registry.IAPGoogleRequestFactory.PrepareValidateOnlyRequest(new IAPValidationDataGoogle("{}", "signature"))));
		}

		[Fact]
		public void S9_PeriodicRewardsAndAchievements()
		{
			var player = NewPlayer("Daily");
			Assert.Equal(0u, Send(Registry.PeriodicRewardRequestFactory.PrepareGetProgressRequest(player.Id)));
			var reward = Send(Registry.PeriodicRewardRequestFactory.PrepareClaimDailyRewardRequest(player.Id));
			Assert.Equal(50u, reward.Properties.Reward["C_SOFT"]);
			Assert.Equal(1u, Send(Registry.PeriodicRewardRequestFactory.PrepareGetProgressRequest(player.Id)));
			Assert.NotNull(Fail(Registry.PeriodicRewardRequestFactory.PrepareClaimDailyRewardRequest(player.Id)));

			Assert.Equal("WinThreeRaces", Send(Registry.AchievementRequestFactory.PrepareGetAchievementsRequest()).Single().Label);
			Send(Registry.AchievementRequestFactory.PrepareUpdateAchievementProgressRequest(player.Id, "WinThreeRaces", 3));
			Assert.Equal(3u, Send(Registry.AchievementRequestFactory.PrepareGetAchievementProgressRequest(player.Id)).Progress["WinThreeRaces"]);
			Send(Registry.AchievementRequestFactory.PrepareClaimAchievementsRewardsRequest(player.Id, new[] { "WinThreeRaces" }, NewKey()));
			Assert.Equal(1150u, Coins(player));
		}

		[Fact]
		public void S12_ResourcesAndDownloads()
		{
			var setting = Send(Registry.SettingResourceRequestFactory.PrepareGetResourceByLabelRequest("CLAN_LEADERBOARDS_CONFIGURATION"));
			Assert.Equal(setting.Label, Send(Registry.SettingResourceRequestFactory.PrepareGetResourceRequest(setting.Id)).Label);
			var items = new Criteria();
			items.SetFieldSearch(ResourceFields.Label, "Config_Sprint");
			Assert.Equal("C_TrainConfig_Sprint", Send(Registry.ItemResourceRequestFactory.PrepareGetResourcesRequest(items)).Single().Label);
			Assert.IsType<UndefinedObjectException>(Fail(Registry.ItemResourceRequestFactory.PrepareGetResourceByLabelRequest("NoSuchItem")));

			var file = Send(Registry.FileResourceRequestFactory.PrepareGetResourceByLabelRequest("StandInReadme"));
			var text = Send(Registry.ExternalDownloadRequestFactory.PrepareDownloadTextRequest(file.Path));
			var bytes = Send(Registry.ExternalDownloadRequestFactory.PrepareDownloadBinaryRequest(file.Path));
			Assert.Equal(text, System.Text.Encoding.UTF8.GetString(bytes));
			Assert.Equal(bytes, Send(Registry.ExternalDownloadRequestFactory.PrepareDownloadAssetBundleRequest(file.Path, 0)).bytes);
			Assert.IsType<PlatformException>(Fail(Registry.ExternalDownloadRequestFactory.PrepareDownloadTextRequest(server.Url + "/files/missing.txt")));
		}

		[Fact]
		public void S10_MessagesAndTopics()
		{
			var sender = NewPlayer("Sender");
			var sent = Send(Registry.MessageRequestFactory.PrepareSendMessageRequest(new MessageCreation
			{
				SenderProfileId = sender.Id, Destination = "clan-1", Body = "hello"
			}));
			var criteria = new Criteria();
			criteria.SetFieldFilter(MessageFields.Destination, "clan-1");
			criteria.OrderBy = new OrderBy(MessageFields.Created, SortOrders.Ascending);
			var incoming = Send(Registry.MessageRequestFactory.PrepareGetIncomingMessagesRequest(criteria));
			Assert.Equal("hello", incoming.Single().Body);

			Send(Registry.MessageRequestFactory.PrepareUpdateMessageStatusRequest(sent.Id, MessageStatuses.Read));
			Assert.Equal(MessageStatuses.Read, Send(Registry.MessageRequestFactory.PrepareGetIncomingMessagesRequest(criteria)).Single().Status);
			Send(Registry.MessageRequestFactory.PrepareDeleteMessageRequest(sent.Id));
			Assert.Empty(Send(Registry.MessageRequestFactory.PrepareGetIncomingMessagesRequest(criteria)));

			Assert.Empty(Send(Registry.MessageRequestFactory.PrepareGetSubscribedTopicsRequest(sender.Id)));
		}

		[Fact]
		public void S11_RelationsAndFriendLists()
		{
			var me = NewPlayer("Me");
			var list = Send(Registry.FriendListRequestFactory.PrepareCreateFriendListRequest(me.Id));
			Send(Registry.FriendListRequestFactory.PrepareAddFriendRequest(list.RelationId, "friend-1"));
			Send(Registry.FriendListRequestFactory.PrepareAddFriendRequest(list.RelationId, "friend-2"));
			var friends = Send(Registry.FriendListRequestFactory.PrepareGetFriendListRequest(list.RelationId));
			Assert.Contains(friends, r => r.ElementId == "friend-2");

			Send(Registry.FriendListRequestFactory.PrepareRemoveFriendRequest(list.RelationId, "friend-2"));
			Assert.DoesNotContain(Send(Registry.FriendListRequestFactory.PrepareGetFriendListRequest(list.RelationId)), r => r.ElementId == "friend-2");
			Assert.Equal("friend-1", Send(Registry.RelationRequestFactory.PrepareGetRelationElementRequest(list.RelationId, "friend-1")).ElementId);
		}

		[Fact]
		public void S13_ServerTimeVersionAndMaintenance()
		{
			var time = Send(Registry.UtilsRequestFactory.PrepareGetServerTimeRequest());
			Assert.InRange((DateTime.UtcNow - time.ToUniversalTime()).TotalMinutes, -1, 1);
			Assert.False(string.IsNullOrEmpty(Send(Registry.UtilsRequestFactory.PrepareGetVersionRequest()).Version));

			Run(Registry.MaintenanceInfoProvider.GetInfo());
			Assert.Null(Registry.MaintenanceInfoProvider.Error);
			Assert.True(Registry.MaintenanceInfoProvider.Info.EndTime > Registry.MaintenanceInfoProvider.Info.StartTime);
		}

		[Fact]
		public void S14_RequestsAreLoggedOnTheHttpChannel()
		{
			var lines = new List<string>();
			var logger = new MultiChannelLoggerSpy(lines);
			var requestLogger = new Selrolor.Belvinia.Logging.RequestLogger(new Selrolor.Belvinia.Logging.MultiChannelLogger(logger));
			var request = Registry.UtilsRequestFactory.PrepareGetVersionRequest();
			Send(request);
			requestLogger.LogRequest(request.Handler);
			requestLogger.LogResponse(request.Handler);

			Assert.Contains(lines, l => l.Contains("[http]") && l.Contains("Sending HTTP request: GET " + server.Url + "/version"));
			Assert.Contains(lines, l => l.Contains("status code 200"));
		}

		private class MultiChannelLoggerSpy : UnityEngine.ILogger
		{
			private readonly List<string> lines;
			public MultiChannelLoggerSpy(List<string> lines) { this.lines = lines; }
			public void Log(UnityEngine.LogType logType, object message) { lines.Add(Convert.ToString(message)); }
		}
	}
}
