using System;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using TdF.Player;
using UnityEngine;
using Xunit;
using static Selrolor.Tests.ServerFixture;

namespace Selrolor.Tests.Clans
{
	/// Job M13: the clan goal on the top bar, from the clan members' profiles, and its reward.
	public class ClanGoalTests : IDisposable
	{
		private readonly ClubsServer server = new ClubsServer();

		public void Dispose()
		{
			server.Dispose();
		}

		private static Profile Me
		{
			get { return Singleton<PlayerProfile>.Instance.GetProfile(); }
		}

		/// A member of the clan, on his own device: his league, his fans and his saved profile properties.
		private static Profile Member(Clan clan, string name, string league, int fans, params string[] properties)
		{
			return Game.AsOtherPlayer(() => {
				var member = Game.NewPlayer(name, fans);
				var all = new Dictionary<string, object>(member.Properties) { { "LeagueInternalName", league } };
				for (int i = 0; i < properties.Length; i += 2)
					all[properties[i]] = properties[i + 1];
				Send(Registry.ProfileRequestFactory.PrepareUpdateProfileRequest(member.Id, new Profile { Properties = all }));
				Game.Join(clan, member, fans);
				return member;
			});
		}

		/// A player's ClanData property: when he saved it, and his goals (their end, the clan's goal, his own fans and goal).
		private static string ClanData(DateTime updated, params object[] goals)
		{
			var data = new Dictionary<string, object> { { "ClanGD_UpdateTime", updated.ToString() } };
			for (int i = 0; i < goals.Length; i += 4)
				data["ClanGD_" + i / 4] = MiniJSON.JsonEncode(new Dictionary<string, object> { { "date", ((DateTime)goals[i]).ToString() },
					{ "goalG", goals[i + 1].ToString() }, { "rewardName", "Pack_ClanSilver" }, { "reachedP", goals[i + 2].ToString() }, { "goalP", goals[i + 3].ToString() } });
			return MiniJSON.JsonEncode(data);
		}

		/// A property of the player's profile, saved on the server (read by the game when it starts again).
		private static void SaveMine(string key, string value)
		{
			Engine.RunFrames(30);
			var mine = new Dictionary<string, object>(Send(Registry.ProfileRequestFactory.PrepareGetProfileRequest(Me.Id)).Properties);
			mine[key] = value;
			Send(Registry.ProfileRequestFactory.PrepareUpdateProfileRequest(Me.Id, new Profile { Properties = mine }));
		}

		/// The game started again on this device, at the hub: the top bar's clan goal.
		private static TopUI Reboot()
		{
			ServerTime.InvalidateServerTime();
			Game.Boot();
			return UnityEngine.Object.FindObjectOfType<TopUI>();
		}

		private static string SavedClanData()
		{
			Engine.RunFrames(30);
			return (string)Send(Registry.ProfileRequestFactory.PrepareGetProfileRequest(Me.Id)).Properties["ClanData"];
		}

		[Fact]
		public void M13_TheGoalIsTheMembersFansAtStakeTimesTheReachedTiersMultiplierLessKickedOutMembers()
		{
			Game.Boot();
			SaveMine("LeagueInternalName", "Bronze");
			Clan clan = Game.NewClan(Me, "GOALS", "FRA");
			Profile carl = Member(clan, "Carl", "Bronze", 200);
			Member(clan, "Bea", "Silver", 900, "ClansKickedOutList", carl.Id);
			Member(clan, "Eve", "Bronze", 0);

			// 1100 fans reach the silver tier (x15). The stakes of Bea, Eve and the player (Silver 20, Bronze 10), kicked-out Carl's
			// left out: 40 x 15 x 0.7, down to 400; the player's own goal is his stake x 15.
			TopUI topUI = Reboot();
			Assert.Equal("0 / 400", Game.Text(topUI, "clanGoalLabel"));
			Assert.False(topUI.transform.Find("clanGoalClaimButton").gameObject.activeSelf);
			var goal = (System.Collections.Hashtable)MiniJSON.JsonDecode((string)((System.Collections.Hashtable)MiniJSON.JsonDecode(SavedClanData()))["ClanGD_0"]);
			Assert.Equal(new object[] { "400", "150", "Pack_ClanSilver" }, new[] { goal["goalG"], goal["goalP"], goal["rewardName"] });
		}

		[Fact]
		public void M13_MembersGoalsAreSyncedOldOnesPrunedAndAReachedGoalsRewardClaimedOnce()
		{
			Game.Boot();
			Clan clan = Game.NewClan(Me, "SPRINT", "FRA");
			DateTime now = DateTime.UtcNow, end = now.AddDays(3), old = now.AddDays(-40);
			Member(clan, "Bea", "Silver", 900, "ClanData", ClanData(now, end, 300, 200, 300, old, 100, 100, 100));
			SaveMine("ClanData", ClanData(now.AddHours(-1), end, 300, 150, 150));

			TopUI topUI = Reboot();
			Assert.Equal("350 / 300", Game.Text(topUI, "clanGoalLabel"));
			Assert.DoesNotContain(old.ToString(), SavedClanData());

			// The silver pack: 800 coins or more, and a rider or bike parts.
			int coins = Singleton<PlayerInventory>.Instance.SoftCurrencyAmount;
			Game.Tap(topUI, "clanGoalClaimButton");
			Assert.False(topUI.transform.Find("clanGoalClaimButton").gameObject.activeSelf);
			Assert.Contains("claimedP", SavedClanData());
			Game.Until(() => Singleton<PlayerInventory>.Instance.SoftCurrencyAmount >= coins + 800);
			topUI = Reboot();
			Assert.Equal("350 / 300", Game.Text(topUI, "clanGoalLabel"));
			Assert.False(topUI.transform.Find("clanGoalClaimButton").gameObject.activeSelf);
		}
	}
}
