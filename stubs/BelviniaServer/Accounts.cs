// Stand-in for the Belvinia game server: accounts, OAuth links, sessions and profiles.
using System.Collections.Generic;
using System.Linq;

namespace Selrolor.Belvinia.ServerStandIn
{
	public partial class BelviniaServer
	{
		private Reply Accounts(Call c)
		{
			if (c.Is("POST", 2) && c.Seg(1) == "tmp")
			{
				string password = NewId();
				var account = NewAccount("tmp-" + NewId() + "@players.invalid", password, null);
				var answer = Copy(account);
				answer["password"] = password;
				return Created(answer, null);
			}
			if (c.Is("POST", 1))
			{
				string email = Req(c.Body, "email_address");
				if (All("accounts").Any(a => S(a, "email_address") == email)) throw Fail.Conflict("An account with " + email + " exists");
				var account = NewAccount(email, Req(c.Body, "password"), c.Body);
				return Created(account, null);
			}
			if (c.Is("PUT", 1))
			{
				var account = Must("accounts", Req(c.Body, "id"));
				if (S(account, "id") != c.Caller()) throw Fail.Unauthorized("An account can only change itself");
				if (S(c.Body, "password") != null) passwords[S(account, "id")] = S(c.Body, "password");
				Merge(account, c.Body, "password", "created", "role");
				return Done();
			}
			if (c.Is("DELETE", 2))
			{
				string id = c.Seg(1);
				if (id != c.Caller()) throw Fail.Unauthorized("An account can only delete itself");
				All("accounts").Remove(Must("accounts", id));
				All("sessions").RemoveAll(s => S(s, "account_id") == id);
				All("oauth").RemoveAll(o => S(o, "account_id") == id);
				return Done();
			}
			throw Unknown(c);
		}

		private Dictionary<string, object> NewAccount(string email, string password, Dictionary<string, object> fields)
		{
			var account = Obj("email_address", email, "is_active", true, "role", "user", "properties", new Dictionary<string, object>());
			if (fields != null) Merge(account, fields, "password", "created", "role", "is_active");
			account["created"] = Now();
			Insert("accounts", account);
			if (password != null) passwords[S(account, "id")] = password;
			return account;
		}

		private Reply OAuth(Call c)
		{
			string me = c.Caller();
			if (c.Method == "POST" && (c.Length == 2 || (c.Length == 3 && c.Seg(2) == "mobile")))
			{
				string provider = Req(c.Body, "provider_name"), user = Req(c.Body, "user_id");
				var link = Link(provider, user);
				if (link != null && S(link, "account_id") != me) throw Fail.Conflict(provider + " user " + user + " is linked to another account");
				if (link == null)
					link = NewLink(me, provider, user, c);
				return Created(link, "/accounts/oauth?filter.id=" + S(link, "id"));
			}
			var mine = All("oauth").Where(o => S(o, "account_id") == me);
			if (c.Is("GET", 2))
				return Ok(Select(mine, c));
			if (c.Is("PUT", 2))
			{
				var link = mine.FirstOrDefault(o => S(o, "id") == S(c.Body, "id"));
				if (link == null) throw Fail.NotFound("No link " + S(c.Body, "id") + " of this account");
				Merge(link, c.Body, "account_id", "application_id", "created", "provider_name", "user_id");
				return Done();
			}
			if (c.Is("DELETE", 4))
			{
				var links = mine.Where(o => S(o, "provider_name") == c.Seg(3)).ToList();
				if (links.Count == 0) throw Fail.NotFound("This account has no " + c.Seg(3) + " link");
				All("oauth").RemoveAll(links.Contains);
				return Done();
			}
			throw Unknown(c);
		}

		private Dictionary<string, object> Link(string provider, string user)
		{
			return All("oauth").FirstOrDefault(o => S(o, "provider_name") == provider && S(o, "user_id") == user);
		}

		private Dictionary<string, object> NewLink(string accountId, string provider, string user, Call c)
		{
			return Insert("oauth", Obj("account_id", accountId, "application_id", c.App, "created", Now(), "provider_name", provider,
				"user_id", user, "user_name", S(c.Body, "user_name"), "properties", D(c.Body, "properties") ?? new Dictionary<string, object>()));
		}

		private Reply Sessions(Call c)
		{
			if (c.Is("POST", 1))
			{
				string accountId;
				if (S(c.Body, "email_address") != null)
				{
					var account = All("accounts").FirstOrDefault(a => S(a, "email_address") == S(c.Body, "email_address"));
					string password;
					if (account == null || !passwords.TryGetValue(S(account, "id"), out password) || password != S(c.Body, "password"))
						throw Fail.Unauthorized("Wrong e-mail address or password");
					accountId = S(account, "id");
				}
				else
				{
					string provider = Req(c.Body, "provider_name"), user = Req(c.Body, "user_id");
					var link = Link(provider, user);
					if (link == null && !True(c.Body, "auto_create_account"))
						throw Fail.NotFound("No account is linked to " + provider + " user " + user);
					if (link == null)
						link = NewLink(S(NewAccount(null, null, null), "id"), provider, user, c);
					accountId = S(link, "account_id");
				}
				var session = Insert("sessions", Obj("account_id", accountId, "application_id", c.App ?? S(c.Body, "application_id"),
					"created", Now(), "properties", new Dictionary<string, object>()));
				return Created(session, null);
			}
			if (c.Is("GET", 2))
			{
				// the SDK reads (and probes) a session by its id without a session header, as one object
				var session = Find("sessions", c.Seg(1));
				if (session == null) throw Fail.NotFound("No live session " + c.Seg(1));
				return Ok(session);
			}
			throw Unknown(c);
		}

		private Reply Profiles(Call c)
		{
			if (c.Length >= 4) return ProfilePart(c, c.Seg(2), c.Seg(3));
			if (c.Is("POST", 1))
			{
				var profile = Obj("is_active", true, "ord", (long)All("profiles").Count(p => S(p, "account_id") == c.Caller()),
					"properties", new Dictionary<string, object>());
				Merge(profile, c.Body, "account_id", "created", "updated", "profile_template");
				profile["account_id"] = c.Caller();
				if (S(profile, "application_id") == null) profile["application_id"] = c.App;
				profile["created"] = profile["updated"] = Now();
				Insert("profiles", profile);
				ApplyProfileTemplate(S(profile, "id"), S(c.Body, "profile_template") ?? "default");
				return Created(profile, Url("profiles", S(profile, "application_id"), S(profile, "id")));
			}
			if (c.Is("PUT", 1))
			{
				var profile = Must("profiles", Req(c.Body, "id"));
				Merge(profile, c.Body, "account_id", "application_id", "created", "updated", "profile_template");
				profile["updated"] = Now();
				return Done();
			}
			if (c.Is("DELETE", 2))
			{
				All("profiles").Remove(Must("profiles", c.Seg(1)));
				All("inventories").RemoveAll(i => S(i, "profile_id") == c.Seg(1));
				return Done();
			}
			if (c.Is("GET", 3) && c.Seg(2) == "count")
				return Ok(Select(All("profiles"), c, false).Count);
			if (c.Is("GET", 3))
				return Ok(new[] { WithInventory(Must("profiles", c.Seg(2)), c) });
			if (c.Is("GET", 2))
				return Ok(Select(All("profiles"), c).Select(p => WithInventory(p, c)));
			throw Unknown(c);
		}

		/// <summary>
		/// A new profile starts with its template's properties and the items of its template's inventory template (the
		/// "default" profile template when the request names none).
		/// </summary>
		private void ApplyProfileTemplate(string profileId, string templateLabel)
		{
			var template = Resource(templateLabel, null, "ProfileTemplate");
			foreach (var pair in D(template, "content.properties") ?? new Dictionary<string, object>())
				D(Must("profiles", profileId), "properties")[pair.Key] = pair.Value;
			var inventoryTemplate = template == null ? null : Resource(S(template, "content.inventory_template"), null, "InventoryTemplate");
			if (inventoryTemplate == null) return;
			var items = D(Inventory(profileId), "properties.items");
			foreach (var pair in D(inventoryTemplate, "content"))
				items[pair.Key] = pair.Value;
		}

		/// <summary>join.inventory embeds the profile's inventory as "inventory".</summary>
		private Dictionary<string, object> WithInventory(Dictionary<string, object> profile, Call c)
		{
			if (c.Param("join.inventory") == null) return profile;
			var joined = Copy(profile);
			joined["inventory"] = Inventory(S(profile, "id"));
			return joined;
		}

		/// <summary>/profiles/{app}/{pid}/...: inventory, achievements, topics and periodic rewards.</summary>
		private Reply ProfilePart(Call c, string profileId, string part)
		{
			Must("profiles", profileId);
			if (part == "inventory" && c.Length == 4)
			{
				if (c.Method == "GET") return Ok(Inventory(profileId));
				if (c.Method == "POST") { Change(profileId, D(c.Body, "items"), null); return Done(); }
				if (c.Method == "DELETE") { Change(profileId, null, D(c.Body, "items")); return Done(); }
			}
			if (part == "achievements") return Achievements(c, profileId);
			if (part == "topics" && c.Is("GET", 4))
				return Ok(All("subscribers").Where(s => S(s, "profile_id") == profileId).Select(s => S(s, "topic_id")).Distinct());
			if (c.Length == 4) return PeriodicReward(c, profileId, part);
			throw Unknown(c);
		}
	}
}
