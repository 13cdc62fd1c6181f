using System;
using System.Collections.Generic;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Xunit;
using static Selrolor.Tests.ServerFixture;

namespace Selrolor.Tests.Belvinia
{
	/// The rules under every SDK job: query strings, error answers, the 202 poll and the idempotency key.
	public class RequestRuleTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;

		public RequestRuleTests(ServerFixture server)
		{
			this.server = server;
			server.Reset();
			server.Server.AsyncWrites = false;
		}

		private static Profile NewPlayer()
		{
			Run(Registry.SessionProvider.CreateSession());
			return Send(Registry.ProfileRequestFactory.PrepareCreateProfileRequest(new Profile { Name = "Rider" }));
		}

		[Fact]
		public void QueryStringsAreBuiltFromCriteria()
		{
			var criteria = new Criteria { Limit = 20, Offset = 40 };
			criteria.SetFieldFilter(ProfileFields.Id, new List<string> { "a", "b" });
			criteria.SetFieldSearch(ClanFields.Name, "tour de");
			criteria.SetPropertyFilter("trophies", 5, FilterOperators.GreaterEquals, PropertyCastTypes.Integer);
			criteria.SetFieldFilterBetween(ClanFields.MembersCount, 2, 9);
			criteria.Joins["profiles"] = new[] { "name", "properties" };
			criteria.OrderBy = new OrderBy(MessageFields.Created, SortOrders.Descending);

			var url = new UrlBuilder("/clans").WithUrlParameters(Registry.ApplicationId, "a b").WithQueryString(criteria).BuildFullUrl();

			Assert.Equal(server.Url + "/clans/selrolor/a%20b?filter.id=a,b&filter.properties.trophies.ge.integer=5"
				+ "&filter.members_count.ge=2&filter.members_count.le=9&search.name=tour%20de&join.profiles=name,properties"
				+ "&limit=20&offset=40&order.created=desc", url);

			// values are encoded whole: an ampersand, an equals or a plus (a date's offset) stays in its value
			var since = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Local);
			var encoded = new Criteria();
			encoded.SetFieldSearch(ClanFields.Name, "rock & roll=1+");
			encoded.SetFieldFilter(MessageFields.Created, since);
			Assert.Equal("filter.created=" + Uri.EscapeDataString(since.ToString("o")) + "&search.name=rock%20%26%20roll%3D1%2B", new QueryStringFactory().FromCriteria(encoded));
		}

		[Fact]
		public void ErrorAnswersBecomeTheSdkExceptions()
		{
			NewPlayer();
			Assert.IsType<UndefinedObjectException>(Fail(Registry.ProfileRequestFactory.PrepareGetProfileRequest("no-such-profile")));

			var refused = Fail(Registry.InventoryRequestFactory.PrepareModifyInventoryRequest(new ModificationOrder
			{
				ProfileId = NewPlayer().Id, IdempotencyId = Guid.NewGuid().ToString(), ToRemove = new ItemsCollection { { "soft_currency", 1000000 } }
			}));
			Assert.Equal(409u, Assert.IsType<PlatformException>(refused).StatusCode);

			Registry.Configure("http://127.0.0.1:1/selrolor");
			Assert.IsType<ConnectionException>(Fail(Registry.UtilsRequestFactory.PrepareGetVersionRequest()));
		}

		[Fact]
		public void AsyncAnswersArePolledUntilReady()
		{
			server.Server.AsyncWrites = true;
			var profile = NewPlayer();
			Assert.Equal("Rider", profile.Name);
			Assert.True(Send(Registry.ProfileRequestFactory.PrepareUpdateProfileRequest(profile.Id, new Profile { Name = "Sprinter" })).Value);
			server.Server.AsyncWrites = false;
			Assert.Equal("Sprinter", Send(Registry.ProfileRequestFactory.PrepareGetProfileRequest(profile.Id)).Name);
		}

		[Fact]
		public void AnIdempotencyKeyIsAppliedOnce()
		{
			var profile = NewPlayer();
			var key = Guid.NewGuid().ToString();
			var items = new ItemsCollection { { "helmet", 2 } };
			Send(Registry.InventoryRequestFactory.PrepareAddToInventoryRequest(profile.Id, items, key));
			Assert.IsType<PreconditionFailedException>(Fail(Registry.InventoryRequestFactory.PrepareAddToInventoryRequest(profile.Id, items, key)));
			Assert.Equal(2u, Send(Registry.InventoryRequestFactory.PrepareGetInventoryRequest(profile.Id)).Items["helmet"]);
		}
	}
}
