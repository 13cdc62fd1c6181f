// Stand-in for the Belvinia game server: scores and leaderboards (scheduled ones renewed at their expiry), leagues,
// clans (membership, clan-vs-clan scores, invitations), messages, push topics and relations.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selrolor.Belvinia.ServerStandIn
{
	public partial class BelviniaServer
	{
		/// <summary>Copies ordered best first with "rank" 1, 2, ...</summary>
		private static List<Dictionary<string, object>> Rank(IEnumerable<Dictionary<string, object>> entries, bool ascending)
		{
			var ordered = ascending ? entries.OrderBy(e => N(e, "value")) : entries.OrderByDescending(e => N(e, "value"));
			return ordered.Select((e, index) => { var copy = Copy(e); copy["rank"] = (long)index + 1; return copy; }).ToList();
		}

		/// <summary>A score may name a leaderboard that does not exist (clan ids are used as ids): then higher is better.</summary>
		private List<Dictionary<string, object>> Ranked(string boardId)
		{
			return Rank(All("scores").Where(s => S(s, "leaderboard_id") == boardId), True(Find("leaderboards", boardId), "is_order_ascending"));
		}

		private Dictionary<string, object> SetScore(Call c, string boardId, string profileId, long value, bool replace)
		{
			Must("profiles", profileId);
			var board = Find("leaderboards", boardId);
			var score = All("scores").FirstOrDefault(s => S(s, "leaderboard_id") == boardId && S(s, "profile_id") == profileId);
			if (score == null)
				return Insert("scores", Obj("application_id", c.App, "leaderboard_id", boardId, "profile_id", profileId, "value", value, "created", Now(), "updated", Now()));
			bool better = True(board, "is_order_ascending") ? value < N(score, "value") : value > N(score, "value");
			if (replace || better || True(board, "is_worse_score_accepted"))
			{
				score["value"] = value;
				score["updated"] = Now();
			}
			return score;
		}

		/// <summary>join.{x}=f1,f2: embeds the named fields (dotted paths allowed) of the joined entity; a name that is no field is a property.</summary>
		private static Dictionary<string, object> Embed(Dictionary<string, object> copy, string key, Dictionary<string, object> source, string fields)
		{
			if (fields == null || source == null) return copy;
			var picked = Obj("id", source["id"]);
			foreach (string field in fields.Split(','))
			{
				string path = Get(source, field) != null ? field : "properties." + field;
				if (Get(source, path) != null) Put(picked, path, Get(source, path));
			}
			copy[key] = picked;
			return copy;
		}

		private Dictionary<string, object> WithProfile(Dictionary<string, object> score, Call c)
		{
			return Embed(score, "profile", Find("profiles", S(score, "profile_id")), c.Param("join.profiles"));
		}

		private Reply Scores(Call c)
		{
			if (c.Is("POST", 1))
			{
				string board = Req(c.Body, "leaderboard_id"), profileId = Req(c.Body, "profile_id");
				SetScore(c, board, profileId, N(c.Body, "value"), false);
				return Created(Ranked(board).First(s => S(s, "profile_id") == profileId), Url("scores", c.App, board, profileId));
			}
			if (c.Is("GET", 4) && c.Seg(3) == "count")
				return Ok(Ranked(c.Seg(2)).Count);
			if (c.Length == 4 && (c.Method == "GET" || c.Method == "DELETE"))
			{
				var score = Ranked(c.Seg(2)).FirstOrDefault(s => S(s, "profile_id") == c.Seg(3));
				if (score == null) throw Fail.NotFound("Profile " + c.Seg(3) + " has no score on " + c.Seg(2));
				if (c.Method == "GET") return Ok(new[] { WithProfile(score, c) });
				All("scores").RemoveAll(s => S(s, "id") == S(score, "id"));
				return Done();
			}
			if (c.Is("GET", 3))
			{
				IEnumerable<Dictionary<string, object>> ranked = Ranked(c.Seg(2));
				string relation = c.Param("filter.relation_id");
				if (relation != null)
				{
					var friends = All("relations").Where(r => S(r, "relation_id") == relation).Select(r => S(r, "element_id")).ToList();
					ranked = ranked.Where(s => friends.Contains(S(s, "profile_id")));
				}
				return Ok(Select(ranked, c, true, "relation_id").Select(s => WithProfile(s, c)));
			}
			throw Unknown(c);
		}

		/// <summary>
		/// A scheduled leaderboard past its expiry keeps its scores under its name with its period's dates (NAME_yyyyMMdd_yyyyMMdd,
		/// the properties.interval_days up to the expiry) and starts again, empty, for one more period.
		/// </summary>
		private void RenewScheduledLeaderboards()
		{
			foreach (var board in All("leaderboards").Where(b => S(b, "type") == "scheduled" && S(b, "expires") != null).ToList())
			{
				for (DateTime end = Date(board["expires"]); end <= DateTime.UtcNow; end = Date(board["expires"]))
				{
					var kept = Copy(board);
					kept.Remove("id");
					kept.Remove("expires");
					kept["type"] = "standard";
					kept["name"] = S(board, "name") + end.AddDays(-N(board, "properties.interval_days")).ToString("_yyyyMMdd") + end.ToString("_yyyyMMdd");
					Insert("leaderboards", kept);
					foreach (var score in All("scores").Where(s => S(s, "leaderboard_id") == S(board, "id")))
						score["leaderboard_id"] = kept["id"];
					board["expires"] = Iso(end.AddDays(N(board, "properties.interval_days")));
				}
			}
		}

		private Reply Leaderboards(Call c)
		{
			if (c.Is("GET", 3)) return Ok(new[] { Must("leaderboards", c.Seg(2)) });
			if (c.Is("GET", 2)) return Ok(Select(All("leaderboards"), c));
			throw Unknown(c);
		}

		/// <summary>Ratings live as scores on the leaderboard of type "league" (or on the id "league" when none is seeded).</summary>
		private Reply Leagues(Call c)
		{
			string board = S(All("leaderboards").FirstOrDefault(b => S(b, "type") == "league"), "id") ?? "league";
			var config = D(Resource("LeaguesConfiguration", null, "LeaguesConfiguration"), "content");
			if (c.Is("POST", 1))
			{
				string profileId = Req(c.Body, "profile_id");
				var current = All("scores").FirstOrDefault(s => S(s, "leaderboard_id") == board && S(s, "profile_id") == profileId);
				long rating = Math.Max(0, N(current, "value") + N(c.Body, "value"));
				SetScore(c, board, profileId, rating, true);
				string property = S(config, "rating_property_name");
				if (property != null)
				{
					var profile = Must("profiles", profileId);
					if (D(profile, "properties") == null) profile["properties"] = new Dictionary<string, object>();
					D(profile, "properties")[property] = rating;
				}
				return Created(Cohort(board, profileId, config).First(s => S(s, "profile_id") == profileId), Url("scores", c.App, board, profileId));
			}
			string player = c.Seg(2);
			Must("profiles", player);
			if (c.Is("GET", 3))
				return Ok(Cohort(board, player, config).Select(s => WithProfile(s, c)));
			if (c.Is("GET", 4) && c.Seg(3) == "players_league")
			{
				var score = All("scores").FirstOrDefault(s => S(s, "leaderboard_id") == board && S(s, "profile_id") == player);
				var league = Copy(LeagueOf(config, N(score, "value")));
				DateTime today = DateTime.UtcNow.Date;
				league["season_end_date"] = S(Find("leaderboards", board), "expires")
					?? Iso(today.AddDays(7 - ((int)today.DayOfWeek + 6) % 7));
				return Ok(new[] { league });
			}
			throw Unknown(c);
		}

		private static Dictionary<string, object> LeagueOf(Dictionary<string, object> config, long rating)
		{
			var leagues = L(config, "leagues").OfType<Dictionary<string, object>>().OrderBy(l => N(l, "min_rating")).ToList();
			if (leagues.Count == 0) throw Fail.NotFound("No LeaguesConfiguration resource with leagues");
			return leagues.LastOrDefault(l => N(l, "min_rating") <= rating) ?? leagues[0];
		}

		/// <summary>The ratings in the player's league, ranked, at most the league's size.</summary>
		private List<Dictionary<string, object>> Cohort(string board, string profileId, Dictionary<string, object> config)
		{
			var ranked = Ranked(board);
			if (config == null) return ranked;
			var score = ranked.FirstOrDefault(s => S(s, "profile_id") == profileId);
			var league = LeagueOf(config, N(score, "value"));
			var cohort = Rank(ranked.Where(s => LeagueOf(config, N(s, "value")) == league), false);
			return N(league, "size") > 0 ? cohort.Take((int)N(league, "size")).ToList() : cohort;
		}

		// ---- clans ----

		private IEnumerable<Dictionary<string, object>> Members(Dictionary<string, object> clan)
		{
			return All("clan_members").Where(m => S(m, "clan_id") == S(clan, "id"));
		}

		private Dictionary<string, object> MembershipOf(string profileId)
		{
			return All("clan_members").FirstOrDefault(m => S(m, "profile_id") == profileId);
		}

		private void Join(Dictionary<string, object> clan, string profileId, string role)
		{
			Must("profiles", profileId);
			var membership = MembershipOf(profileId);
			if (membership != null) throw Fail.Conflict("Profile " + profileId + " is already a member of clan " + S(membership, "clan_id"));
			Insert("clan_members", Obj("application_id", S(clan, "application_id"), "clan_id", S(clan, "id"), "profile_id", profileId, "role", role, "created", Now()));
			clan["members_count"] = (long)Members(clan).Count();
		}

		/// <summary>The member's score on the clan's own leaderboard goes with him; the owner's role passes to the oldest member; an empty clan is deleted.</summary>
		private void Leave(Dictionary<string, object> clan, string profileId)
		{
			var member = Members(clan).FirstOrDefault(m => S(m, "profile_id") == profileId);
			if (member == null) throw Fail.NotFound("Profile " + profileId + " is not a member of clan " + S(clan, "id"));
			All("clan_members").Remove(member);
			All("scores").RemoveAll(s => S(s, "leaderboard_id") == S(clan, "id") && S(s, "profile_id") == profileId);
			var rest = Members(clan).ToList();
			clan["members_count"] = (long)rest.Count;
			if (rest.Count == 0) DeleteClan(clan);
			else if (S(member, "role") == "owner") rest[0]["role"] = "owner";
		}

		private void DeleteClan(Dictionary<string, object> clan)
		{
			All("clan_members").RemoveAll(m => S(m, "clan_id") == S(clan, "id"));
			All("invitations").RemoveAll(i => S(i, "clan_id") == S(clan, "id"));
			All("clans").Remove(clan);
		}

		private Reply Clans(Call c)
		{
			if (c.Is("POST", 1))
			{
				string profileId = Req(c.Body, "profile_id"), name = Req(c.Body, "name");
				Must("profiles", profileId);
				if (All("clans").Any(k => string.Equals(S(k, "name"), name, StringComparison.OrdinalIgnoreCase))) throw Fail.Conflict("name Clan with provided name already exists");
				if (MembershipOf(profileId) != null) throw Fail.Conflict("Profile " + profileId + " is already in a clan");
				var clan = Obj("application_id", c.App, "is_open", true, "properties", new Dictionary<string, object>());
				Merge(clan, c.Body, "profile_id", "members_count", "created");
				clan["created"] = Now();
				Insert("clans", clan);
				Join(clan, profileId, "owner");
				return Created(clan, Url("clans", c.App) + "?filter.id=" + S(clan, "id"));
			}
			if (c.Is("DELETE", 2))
			{
				DeleteClan(Must("clans", c.Seg(1)));
				return Done();
			}
			if (c.Is("GET", 2))
				return Ok(Select(All("clans"), c));
			if (c.Method == "GET" && c.Seg(2) == "cvc" && c.Length <= 4)
			{
				var scores = ClanScores().Where(s => c.Length == 3 || S(s, "clan_id") == c.Seg(3)).ToList();
				if (c.Length == 4 && scores.Count == 0) throw Fail.NotFound("No clan " + c.Seg(3));
				return Ok(Select(scores, c).Select(s => Embed(s, "clan", Find("clans", S(s, "clan_id")), c.Param("join.clans"))));
			}
			if (c.Length >= 4 && c.Seg(3) == "members")
			{
				var clan = Must("clans", c.Seg(2));
				if (c.Is("GET", 4)) return Ok(Members(clan));
				if (c.Is("POST", 4))
				{
					if (!True(clan, "is_open")) throw Fail.Conflict("Clan " + S(clan, "id") + " is closed; joining needs an invitation");
					Join(clan, Req(c.Body, "profile_id"), "member");
					return Done();
				}
				if (c.Is("DELETE", 5))
				{
					Leave(clan, c.Seg(4));
					return Done();
				}
			}
			if (c.Is("GET", 3))
			{
				var clanIds = All("clan_members").Where(m => S(m, "profile_id") == c.Seg(2)).Select(m => S(m, "clan_id")).ToList();
				return Ok(All("clans").Where(k => clanIds.Contains(S(k, "id"))));
			}
			throw Unknown(c);
		}

		/// <summary>Each clan's members' scores on the clan's own leaderboard (id = clan id), summed or best of, per CLAN_LEADERBOARDS_CONFIGURATION.</summary>
		private List<Dictionary<string, object>> ClanScores()
		{
			var config = D(Resource("CLAN_LEADERBOARDS_CONFIGURATION", null, "Setting"), "content.data");
			bool ascending = True(config, "is_order_ascending"), best = S(config, "cvc_score_calculation_method") == "best";
			var entries = new List<Dictionary<string, object>>();
			foreach (var clan in All("clans"))
			{
				string clanId = S(clan, "id");
				var values = Members(clan)
					.Select(m => All("scores").FirstOrDefault(s => S(s, "leaderboard_id") == clanId && S(s, "profile_id") == S(m, "profile_id")))
					.Where(s => s != null).Select(s => N(s, "value")).ToList();
				long value = values.Count == 0 ? 0 : !best ? values.Sum() : ascending ? values.Min() : values.Max();
				entries.Add(Obj("id", clanId, "application_id", S(clan, "application_id"), "clan_id", clanId, "value", value));
			}
			return Rank(entries, ascending);
		}

		private Reply Invitations(Call c)
		{
			if (c.Is("POST", 2))
			{
				string host = Req(c.Body, "host_profile_id"), invitee = Req(c.Body, "invitee_profile_id");
				Must("profiles", invitee);
				var membership = MembershipOf(host);
				if (membership == null) throw Fail.Conflict("Profile " + host + " is not in a clan");
				if (S(MembershipOf(invitee), "clan_id") == S(membership, "clan_id")) throw Fail.Conflict("Profile " + invitee + " is already in the clan");
				var invitation = Insert("invitations", Obj("application_id", S(c.Body, "application_id") ?? c.App, "host_profile_id", host,
					"invitee_profile_id", invitee, "clan_id", S(membership, "clan_id"), "created", Now()));
				return Created(invitation, Url("clans", "invitations", c.App) + "?filter.id=" + S(invitation, "id"));
			}
			if (c.Is("POST", 3) && c.Seg(2) == "accept")
			{
				var invitation = Must("invitations", Req(c.Body, "id"));
				if (S(invitation, "invitee_profile_id") != Req(c.Body, "profile_id")) throw Fail.Conflict("The invitation is for another profile");
				Join(Must("clans", S(invitation, "clan_id")), S(invitation, "invitee_profile_id"), "member");
				All("invitations").Remove(invitation);
				return Done();
			}
			if (c.Is("GET", 3))
				return Ok(Select(All("invitations"), c));
			if (c.Is("DELETE", 3))
			{
				All("invitations").Remove(Must("invitations", c.Seg(2)));
				return Done();
			}
			throw Unknown(c);
		}

		// ---- messages, topics, relations ----

		private Reply Messages(Call c)
		{
			if (c.Is("POST", 1))
			{
				Req(c.Body, "destination");
				var message = Obj("application_id", c.App, "delivery_mode", "message", "properties", new Dictionary<string, object>());
				Merge(message, c.Body, "status", "created", "schedule_id");
				message["status"] = "new";
				message["created"] = Now();
				Insert("messages", message);
				return Created(message, Url("messages", S(message, "application_id")) + "?filter.id=" + S(message, "id"));
			}
			if (c.Is("GET", 2))
				return Ok(Select(All("messages").Where(m => S(m, "expires") == null || Date(m["expires"]) > DateTime.UtcNow), c));
			if (c.Is("PUT", 1))
			{
				string status = Req(c.Body, "status");
				if (!new[] { "new", "delivered", "seen", "read" }.Contains(status)) throw Fail.BadRequest("Unknown message status " + status);
				Must("messages", Req(c.Body, "id"))["status"] = status;
				return Done();
			}
			if (c.Is("DELETE", 2))
			{
				All("messages").Remove(Must("messages", c.Seg(1)));
				return Done();
			}
			if (c.Is("POST", 4) && c.Seg(3) == "claim")
			{
				// the items attached to a message are its properties.attachment {label: quantity}
				var message = Must("messages", c.Seg(2));
				string profileId = Req(c.Body, "profile_id");
				var attachment = D(message, "properties.attachment");
				if (attachment == null || True(message, "properties.attachment_claimed")) throw Fail.Conflict("Message " + c.Seg(2) + " has no attachment to claim");
				Change(profileId, attachment, null);
				D(message, "properties")["attachment_claimed"] = true;
				Transaction(c, "AttachmentClaiming", profileId, Obj("message_id", c.Seg(2), "items", attachment));
				return Done();
			}
			throw Unknown(c);
		}

		private Reply Topics(Call c)
		{
			if (c.Is("GET", 2))
				return Ok(Select(All("topics"), c));
			if (c.Is("POST", 4) && c.Seg(3) == "subscribers")
			{
				string profileId = Req(c.Body, "profile_id");
				Must("profiles", profileId);
				All("subscribers").RemoveAll(s => S(s, "topic_id") == c.Seg(2) && S(s, "profile_id") == profileId);
				Insert("subscribers", Obj("application_id", c.Seg(1), "topic_id", c.Seg(2), "profile_id", profileId, "push_properties", D(c.Body, "push_properties")));
				return Done();
			}
			if (c.Is("DELETE", 5) && c.Seg(3) == "subscribers")
			{
				if (All("subscribers").RemoveAll(s => S(s, "topic_id") == c.Seg(2) && S(s, "profile_id") == c.Seg(4)) == 0)
					throw Fail.NotFound("Profile " + c.Seg(4) + " is not subscribed to " + c.Seg(2));
				return Done();
			}
			throw Unknown(c);
		}

		private IEnumerable<Dictionary<string, object>> InRelation(string relationId)
		{
			return All("relations").Where(r => S(r, "relation_id") == relationId);
		}

		private Reply Relations(Call c)
		{
			if (c.Is("POST", 1))
			{
				string added = Req(c.Body, "element_id"), relationId = S(c.Body, "relation_id") ?? NewId();
				var members = InRelation(relationId).ToList();
				if (members.Any(r => S(r, "element_id") == added)) throw Fail.Conflict(added + " is already in relation " + relationId);
				var relation = Insert("relations", Obj("relation_id", relationId, "element_id", added, "relation_type", S(c.Body, "relation_type"),
					"application_id", S(c.Body, "application_id") ?? c.App, "account_id", c.AccountId,
					"ord", Get(c.Body, "ord") ?? (members.Count == 0 ? 0L : members.Max(r => N(r, "ord")) + 1), "creation_time", Now(),
					"properties", D(c.Body, "properties") ?? new Dictionary<string, object>()));
				return Created(relation, Url("relations", relationId) + "?filter.id=" + S(relation, "id"));
			}
			if (c.Is("GET", 2))
				return Ok(Select(InRelation(c.Seg(1)), c));
			if (!c.Is("PUT", 1) && !c.Is("DELETE", 2)) throw Unknown(c);
			string element = c.Param("element_id"), ord = c.Param("ord");
			var chosen = InRelation(c.Method == "PUT" ? Req(c.Body, "relation_id") : c.Seg(1))
				.Where(r => (element == null || S(r, "element_id") == element) && (ord == null || Text(Get(r, "ord")) == ord)).ToList();
			if (chosen.Count == 0) throw Fail.NotFound("No such relation element");
			if (c.Method == "DELETE")
				All("relations").RemoveAll(chosen.Contains);
			else if (element == null && ord == null)
				throw Fail.BadRequest("An update names its element by ?element_id= or ?ord=");
			else
				foreach (var relation in chosen)
					Merge(relation, c.Body, "relation_id", "element_id", "ord", "account_id", "application_id", "creation_time", "relation_type");
			return Done();
		}
	}
}
