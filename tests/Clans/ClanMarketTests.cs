using System;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Selrolor.TdF;
using TdF.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Selrolor.Tests.ServerFixture;

namespace Selrolor.Tests.Clans
{
	/// Job M12: the clan market, from the player's clan view; its players each on his own device.
	public class ClanMarketTests : IDisposable
	{
		private const string Frame2 = "I_BikePart_FRAME_2";

		private readonly ClubsServer server = new ClubsServer();

		public void Dispose()
		{
			server.Dispose();
		}

		private static ClanMarketController OpenMarket()
		{
			Game.Tap(Game.View<MainScreen>(), "ClubsTile");
			Game.Tap(Root("ClanList"), "MyClanButton");
			Game.Tap(Root("ClanChat"), "MarketButton");
			return Game.View<ClanMarketController>();
		}

		private static Transform Root(string scene)
		{
			Transform root = null;
			Game.Until(() => (root = SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(r => r.name == scene)?.transform) != null);
			return root;
		}

		private static int Parts(string label)
		{
			return Singleton<PlayerInventory>.Instance.GetAmountOfItemsPlayerHas(label);
		}

		[Fact]
		public void M12_ARequestIsPaidAnotherMemberDonatesTheRequesterSeesItAndGetsThePartsWhenItEnds()
		{
			Game.BootOn(null);
			string requesterDevice = PlayerPrefs.FilePath;
			Profile requester = Singleton<PlayerProfile>.Instance.GetProfile();
			Clan clan = Game.NewClan(requester, "MARKET", "FRA");
			ClanMarketController market = OpenMarket();
			Game.Tap(market, "RequestButton");
			var offers = market.GetComponentsInChildren<MarketRequestElementView>();
			Assert.Equal(new[] { "2 lvl" }, offers.Select(o => Game.Text(o, "bikePartName")));
			Assert.Equal(2, market.GetComponentsInChildren<LockedMarketRequestPanelView>().Length);
			Game.Tap(offers[0], "requestButton");
			Game.Tap(market, "makingRequestsController/ConfirmationPopup/confirmButton");
			Game.Until(() => Singleton<PlayerInventory>.Instance.SoftCurrencyAmount == 11800);
			long requestedAt = ServerTime.Now.Ticks;
			Transform row = Game.Rows(market.transform.Find("listController"))[0];
			Assert.Equal("0/2", Game.Text(row, "donatedAndRequestedPartsCount"));
			Assert.Equal("Your request", Game.Text(row, "statusText"));
			Assert.False(offers[0].transform.Find("requestButton").GetComponent<Button>().interactable);
			Engine.RunFrames(30);
			Assert.Contains(Frame2, (string)Send(Registry.ProfileRequestFactory.PrepareGetProfileRequest(requester.Id)).Properties[ClanMembersBikePartRequests.PROPERTY_KEY]);

			Game.BootOn(null);
			Send(Registry.ClanRequestFactory.PrepareJoinClanRequest(clan.Id, Singleton<PlayerProfile>.Instance.GetProfile().Id));
			market = OpenMarket();
			row = Game.Rows(market.transform.Find("listController"))[0];
			Assert.Equal("Donate\n100", Game.Text(row, "statusText"));
			Game.Until(() => ServerTime.Now.Ticks > requestedAt);
			Game.Tap(row, "donateButton");
			Game.Until(() => Parts(Frame2) == 1 && Singleton<PlayerInventory>.Instance.SoftCurrencyAmount == 12100);
			Assert.Equal("1/2", Game.Text(row, "donatedAndRequestedPartsCount"));
			Engine.RunFrames(30);

			Game.BootOn(requesterDevice);
			market = OpenMarket();
			row = Game.Rows(market.transform.Find("listController"))[0];
			Game.Until(() => Game.Text(row, "donatedAndRequestedPartsCount") == "1/2");
			Assert.Equal(2, Parts(Frame2));

			// After the time limit (480 minutes) the request has ended, and its donated part is the requester's.
			float step = Engine.Step;
			try
			{
				Engine.Step = 600f;
				Engine.RunFrames(49);
			}
			finally
			{
				Engine.Step = step;
			}
			Game.Tap(market, "CloseMarketButton");
			Game.Tap(Root("ClanChat"), "MarketButton");
			Game.Until(() => Parts(Frame2) == 3);
			Assert.Equal("Request ended", Game.Text(Game.Rows(market.transform.Find("listController"))[0], "statusText"));
		}

		private static string Request(string asker, string part, TimeSpan ago)
		{
			return "{\"id\":\"" + asker + "\",\"name\":\"Bea\",\"part\":\"" + part + "\",\"amount\":\"2\",\"cost\":\"200\",\"time\":\"" + (DateTime.UtcNow - ago).Ticks + "\"}";
		}

		private static string Donation(string receiver, string part, TimeSpan ago)
		{
			return "{\"to\":\"" + receiver + "\",\"part\":\"" + part + "\",\"time\":\"" + (DateTime.UtcNow - ago).Ticks + "\"}";
		}

		[Fact]
		public void DonationsCountWithinTheRequestsTimeRequestsEndTooFewCoinsRefuseARequestAndLeavingClearsTheMarket()
		{
			Game.BootOn(null);
			string device = PlayerPrefs.FilePath;
			Profile me = Singleton<PlayerProfile>.Instance.GetProfile();
			Clan clan = Game.AsOtherPlayer(() => {
				var bea = Game.NewPlayer("Bea");
				var beasClan = Game.NewClan(bea, "BAZAAR", "FRA");
				Send(Registry.ProfileRequestFactory.PrepareUpdateProfileRequest(bea.Id, new Profile { Properties = new Dictionary<string, object> {
					{ ClanMembersBikePartRequests.PROPERTY_KEY, "[" + Request(bea.Id, Frame2, TimeSpan.FromHours(1)) + "," + Request(bea.Id, "I_BikePart_FRAME_3", TimeSpan.FromHours(9)) + "]" } } }));
				var carl = Game.NewPlayer("Carl");
				Send(Registry.ProfileRequestFactory.PrepareUpdateProfileRequest(carl.Id, new Profile { Properties = new Dictionary<string, object> {
					{ "DISK_ETAP_1", "[" + Donation(bea.Id, Frame2, TimeSpan.FromHours(2)) + "," + Donation(bea.Id, Frame2, TimeSpan.FromMinutes(30)) + "]" } } }));
				Game.Join(beasClan, carl, 0);
				return beasClan;
			});
			Send(Registry.ClanRequestFactory.PrepareJoinClanRequest(clan.Id, me.Id));
			Send(Registry.InventoryRequestFactory.PrepareModifyInventoryRequest(new ModificationOrder { ProfileId = me.Id, IdempotencyId = Guid.NewGuid().ToString(),
				ToRemove = new ItemsCollection { { "C_SOFT", 11900 } } }));
			Game.BootOn(device);

			// Carl's donation before Bea's request does not count; her 9-hour-old request has ended (480 minutes).
			ClanMarketController market = OpenMarket();
			var rows = Game.Rows(market.transform.Find("listController"), 2).ToDictionary(r => Game.Text(r, "bikePartName"));
			Assert.Equal("1/2", Game.Text(rows["2 lvl"], "donatedAndRequestedPartsCount"));
			Assert.Equal("Request ended", Game.Text(rows["3 lvl"], "statusText"));
			Assert.False(rows["3 lvl"].Find("donateButton").GetComponent<Button>().interactable);

			Game.Tap(market, "RequestButton");
			Game.Tap(market.GetComponentsInChildren<MarketRequestElementView>()[0], "requestButton");
			Game.Tap(market, "makingRequestsController/ConfirmationPopup/confirmButton");
			Assert.True(ScreenManager.Instance.NotEnoughCashModal.gameObject.activeSelf);
			Assert.Equal(100, Singleton<PlayerInventory>.Instance.SoftCurrencyAmount);
			Assert.Null(Singleton<PlayerProfile>.Instance.GetPropertyAsString(ClanMembersBikePartRequests.PROPERTY_KEY));

			Game.Tap(rows["2 lvl"], "donateButton");
			Game.Until(() => Parts(Frame2) == 1 && Singleton<PlayerInventory>.Instance.SoftCurrencyAmount == 200);
			Assert.Equal("Fulfilled", Game.Text(rows["2 lvl"], "statusText"));
			Assert.Contains(Frame2, Singleton<PlayerProfile>.Instance.GetPropertyAsString("DISK_ETAP_1"));

			Game.Tap(Root("ClanChat"), "Chat/LeaveButton");
			Game.View<Selrolor.Social.Clans.ClanListController>();
			Engine.RunFrames(30);
			Assert.Equal("", Send(Registry.ProfileRequestFactory.PrepareGetProfileRequest(me.Id)).Properties["DISK_ETAP_1"]);
		}
	}
}
