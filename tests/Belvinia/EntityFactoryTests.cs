using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.EntityFactories;
using Selrolor.Belvinia.Protocol.JSON;
using Selrolor.Belvinia.Services;
using Xunit;

namespace Selrolor.Tests.Belvinia
{
	/// The rules that the SDK's entity factories rest on: what the server sends is read into entities,
	/// and an entity written back gives the same fields.
	public class EntityFactoryTests
	{
		private readonly JSONProtocolSerializer json = new JSONProtocolSerializer();

		private IDictionary<string, object> RoundTrip<T>(IEntityFactory<T> factory, string serverJson, out T entity) where T : Entity
		{
			entity = factory.FromDictionary(json.DeserializeSingle(serverJson));
			return json.DeserializeSingle(json.SerializeSingle(entity.ToDictionary()));
		}

		private void AssertSameFields(string serverJson, IDictionary<string, object> writtenBack)
		{
			var sent = json.DeserializeSingle(serverJson);
			foreach (var pair in sent)
				Assert.True(JsonNode.DeepEquals(JsonNode.Parse(json.Serialize(pair.Value)), JsonNode.Parse(json.Serialize(writtenBack[pair.Key]))), pair.Key);
		}

		[Fact]
		public void MaintenanceInfoKeepsACodeThatWasNotSent()
		{
			var info = MaintenanceInfo.FromDictionary(json.DeserializeSingle("{\"start\":\"2026-01-02T03:00:00.000Z\",\"end\":\"2026-01-02T04:00:00.000Z\",\"code\":null}"));
			Assert.Null(info.Code);
			Assert.True(info.IsMaintenanceInProgress(new DateTime(2026, 1, 2, 3, 30, 0, DateTimeKind.Utc)));
		}

		[Fact]
		public void ProfileKeepsItsFields()
		{
			const string sent = "{\"id\":\"p1\",\"account_id\":\"a1\",\"application_id\":\"selrolor\",\"ord\":3,\"name\":\"Rider\","
				+ "\"is_active\":true,\"created\":\"2026-01-02T03:04:05.006Z\",\"properties\":{\"level\":4,\"flags\":[\"x\",\"y\"]}}";
			Profile profile;
			var back = RoundTrip(new ProfileFactory(), sent, out profile);

			Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5, 6, DateTimeKind.Utc), profile.Created.Value.ToUniversalTime());
			Assert.Equal(4, profile.Properties["level"]);
			AssertSameFields(sent, back);
		}

		[Fact]
		public void ItemResourceKeepsContentAndProperties()
		{
			const string sent = "{\"id\":\"r1\",\"label\":\"helmet\",\"resource_type\":\"Item\",\"is_public\":true,"
				+ "\"properties\":{\"_checksum\":\"abc\"},\"content\":{\"name\":\"Helmet\",\"price\":[{\"soft_currency\":120}],\"zero_quantity_allowed_in_inventory\":false}}";
			Item item;
			var back = RoundTrip(new ItemFactory<Item>(), sent, out item);

			Assert.Equal(120u, item.Content.Price[0]["soft_currency"]);
			Assert.Equal("abc", item.GetValueFromProperties("_checksum"));
			AssertSameFields(sent, back);
		}

		[Fact]
		public void BuyTransactionReadsItsDetails()
		{
			const string sent = "{\"id\":\"t1\",\"profile_id\":\"p1\",\"account_id\":\"a1\",\"application_id\":\"selrolor\",\"status\":\"success\","
				+ "\"type\":\"Buy\",\"created\":\"2026-01-02T03:04:05.000Z\"}";
			BuyTransaction buy;
			var back = RoundTrip(new BuyTransactionFactory(), sent, out buy);
			AssertSameFields(sent, back);

			var details = new BuyTransactionFactory().FromDictionary(json.DeserializeSingle(
				"{\"id\":\"t1\",\"properties\":{\"purchasable_label\":\"helmet\",\"quantity\":2,\"requested_price\":{\"soft_currency\":240}}}"));
			Assert.Equal(2u, details.Properties.Quantity);
			Assert.Equal(240u, details.Properties.RequestedPrice["soft_currency"]);
		}

		[Fact]
		public void ScheduledLeaderboardKeepsFlagsAndRewards()
		{
			const string sent = "{\"id\":\"l1\",\"application_id\":\"selrolor\",\"name\":\"weekly\",\"type\":\"scheduled\","
				+ "\"is_worse_score_accepted\":false,\"is_order_ascending\":true,\"expires\":\"2026-02-01T00:00:00.000Z\","
				+ "\"properties\":{\"interval_days\":7,\"rewards\":[{\"rank_range_start\":1,\"rank_range_end\":3,\"items\":{\"soft_currency\":50}}]}}";
			ScheduledLeaderboard leaderboard;
			var back = RoundTrip(new ScheduledLeaderboardFactory(), sent, out leaderboard);

			Assert.True(leaderboard.IsOrderAscending);
			Assert.Equal(7, leaderboard.Properties.IntervalDays);
			Assert.Single(leaderboard.Properties.IndividualRewardTiers);
			AssertSameFields(sent, back);
		}

		[Fact]
		public void ClanAndMemberKeepTheirFields()
		{
			const string sent = "{\"id\":\"c1\",\"application_id\":\"selrolor\",\"name\":\"Peloton\",\"tag\":\"PEL\",\"description\":\"fast\","
				+ "\"properties\":{\"location\":\"FR\",\"level\":2},\"is_open\":true,\"members_count\":5}";
			Clan clan;
			var back = RoundTrip(new ClanFactory(), sent, out clan);
			Assert.Equal(5u, clan.MembersCount);
			AssertSameFields(sent, back);

			ClanMember member;
			RoundTrip(new ClanMemberFactory(), "{\"id\":\"m1\",\"profile_id\":\"p1\",\"clan_id\":\"c1\",\"role\":\"owner\"}", out member);
			Assert.Equal(ClanRoles.Owner, member.Role);
		}

		[Fact]
		public void MissingOrMalformedFieldsGiveTheSdkErrors()
		{
			Assert.Throws<ProtocolBrokenException>(() => new ClanMemberFactory().FromDictionary(
				json.DeserializeSingle("{\"id\":\"m1\",\"role\":\"captain\"}")));
			Assert.Throws<ArgumentException>(() => new BuyTransactionFactory().FromDictionary(
				json.DeserializeSingle("{\"id\":\"t1\",\"properties\":[1,2]}")));
			Assert.Throws<ArgumentException>(() => new ItemFactory<Item>().FromDictionary(
				json.DeserializeSingle("{\"id\":\"r1\",\"content\":{\"price\":[3]}}")));
			Assert.Throws<ProtocolBrokenException>(() => json.DeserializeSingle("{\"id\":"));
			Assert.Throws<ProtocolBrokenException>(() => json.DeserializeSingle("[{\"id\":\"p1\"}]"));
		}
	}
}
