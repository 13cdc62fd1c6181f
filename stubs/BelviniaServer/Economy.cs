// Stand-in for the Belvinia game server: inventories and everything that changes them (modify, refill,
// buy/sell, gacha, item upgrades, in-app purchases, periodic rewards, achievements), with prices, rewards
// and timers read from the seeded resources.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selrolor.Belvinia.ServerStandIn
{
	public partial class BelviniaServer
	{
		/// <summary>An empty item set; never written to.</summary>
		private static readonly Dictionary<string, object> None = new Dictionary<string, object>();

		private Dictionary<string, object> Inventory(string profileId)
		{
			return All("inventories").FirstOrDefault(i => S(i, "profile_id") == profileId)
				?? Insert("inventories", Obj("profile_id", profileId, "properties", Obj("items", new Dictionary<string, object>())));
		}

		private static long Quantity(Dictionary<string, object> items, string label)
		{
			object value;
			return items != null && items.TryGetValue(label, out value) ? N(value) : 0;
		}

		/// <summary>Removes then adds times x the given items; 409 and no change when the profile lacks an item.</summary>
		private Dictionary<string, object> Change(string profileId, Dictionary<string, object> add, Dictionary<string, object> remove, long times = 1)
		{
			Must("profiles", profileId);
			var inventory = Inventory(profileId);
			var items = D(inventory, "properties.items");
			foreach (var pair in remove ?? None)
				if (Quantity(items, pair.Key) < N(pair.Value) * times)
					throw Fail.Conflict("Not enough " + pair.Key + ": " + Quantity(items, pair.Key) + " < " + N(pair.Value) * times);
			foreach (var pair in remove ?? None)
				items[pair.Key] = Quantity(items, pair.Key) - N(pair.Value) * times;
			foreach (var pair in add ?? None)
				items[pair.Key] = Quantity(items, pair.Key) + N(pair.Value) * times;
			return inventory;
		}

		private static void AddTo(Dictionary<string, object> total, string label, long quantity)
		{
			total[label] = Quantity(total, label) + quantity;
		}

		/// <summary>[{item_label, quantity}] as {label: quantity}.</summary>
		private static Dictionary<string, object> Bundle(List<object> addedValues)
		{
			var total = new Dictionary<string, object>();
			foreach (var value in addedValues.OfType<Dictionary<string, object>>())
				AddTo(total, S(value, "item_label"), N(value, "quantity"));
			return total;
		}

		private static bool Same(Dictionary<string, object> a, Dictionary<string, object> b)
		{
			return a != null && b != null && a.Count == b.Count && a.All(pair => b.ContainsKey(pair.Key) && N(b[pair.Key]) == N(pair.Value));
		}

		private Dictionary<string, object> Item(string label)
		{
			var item = Resource(label, null, "Item", "Currency");
			if (item == null) throw Fail.NotFound("No Item resource " + label);
			return item;
		}

		private Dictionary<string, object> Transaction(Call c, string type, string profileId, Dictionary<string, object> properties)
		{
			return Insert("transactions", Obj("type", type, "profile_id", profileId, "account_id", c.AccountId ?? S(Find("profiles", profileId), "account_id"),
				"application_id", c.App, "status", "finished", "created", Now(), "properties", properties));
		}

		private Reply CreatedTransaction(Call c, Dictionary<string, object> transaction)
		{
			return Created(transaction, Url("transactions", c.App) + "?filter.id=" + S(transaction, "id"));
		}

		private Reply InventoryOperations(Call c)
		{
			if (!c.Is("POST", 2) || (c.Seg(1) != "modify" && c.Seg(1) != "refresh")) throw Unknown(c);
			string profileId = Req(c.Body, "profile_id");
			string self = Url("profiles", c.App, profileId, "inventory");
			if (c.Seg(1) == "refresh") return Created(Refill(profileId, L(c.Body, "items")), self);
			if (D(c.Body, "to_add") == null && D(c.Body, "to_remove") == null) throw Fail.BadRequest("Nothing to add or remove");
			return Created(Change(profileId, D(c.Body, "to_add"), D(c.Body, "to_remove")), self);
		}

		/// <summary>Applies the items' autorefill {max, value_gained, interval_seconds} since the last refill of each label.</summary>
		private Dictionary<string, object> Refill(string profileId, List<object> labels)
		{
			Must("profiles", profileId);
			var inventory = Inventory(profileId);
			var items = D(inventory, "properties.items");
			var clock = D(inventory, "properties.refilled");
			if (clock == null) D(inventory, "properties")["refilled"] = clock = new Dictionary<string, object>();
			DateTime now = DateTime.UtcNow;
			foreach (string label in labels.Select(Text))
			{
				var refill = D(Item(label), "content.autorefill");
				if (refill == null) continue;
				long interval = Math.Max(1, N(refill, "interval_seconds")), max = N(refill, "max"), have = Quantity(items, label);
				DateTime last = clock.ContainsKey(label) ? Date(clock[label]) : now;
				long periods = (long)((now - last).TotalSeconds / interval);
				if (have >= max)
					last = now;
				else
				{
					items[label] = Math.Min(max, have + periods * N(refill, "value_gained"));
					last = last.AddSeconds(periods * interval);
				}
				clock[label] = Iso(last);
			}
			return inventory;
		}

		private Reply Transactions(Call c)
		{
			if (c.Is("GET", 3) && c.Seg(2) == "count") return Ok(Select(All("transactions"), c, false).Count);
			if (c.Is("GET", 2)) return Ok(Select(All("transactions"), c));
			if (c.Is("POST", 2) && c.Seg(1) == "buy") return Buy(c);
			if (c.Is("POST", 2) && c.Seg(1) == "sell") return Sell(c);
			throw Unknown(c);
		}

		private Reply Buy(Call c)
		{
			string profileId = Req(c.Body, "profile_id"), label = Req(c.Body, "purchasable_label");
			string type = S(c.Body, "purchasable_type") ?? "Item";
			long quantity = Math.Max(1, N(c.Body, "quantity"));
			var offered = D(c.Body, "requested_price") ?? new Dictionary<string, object>();
			var resource = type == "ItemPackage" ? Resource(label, null, "ItemPackage") : Item(label);
			if (resource == null) throw Fail.NotFound("No " + type + " resource " + label);
			var price = L(resource, "content.price").OfType<Dictionary<string, object>>()
				.FirstOrDefault(p => p.All(pair => N(pair.Value) * quantity <= Quantity(offered, pair.Key)));
			if (price == null) throw Fail.Conflict("The requested price does not cover a price of " + label);
			var goods = type == "ItemPackage" ? Bundle(L(resource, "content.items")) : Obj(label, 1L);
			Change(profileId, goods, price, quantity);
			return CreatedTransaction(c, Transaction(c, "Buy", profileId, Obj("purchasable_label", label, "promotion_package_label", S(c.Body, "promotion_package_label"),
				"resource_type", type, "requested_price", offered, "price", price, "quantity", quantity)));
		}

		private Reply Sell(Call c)
		{
			string profileId = Req(c.Body, "profile_id"), label = Req(c.Body, "item_label");
			long quantity = Math.Max(1, N(c.Body, "quantity"));
			var asked = D(c.Body, "requested_price") ?? new Dictionary<string, object>();
			var price = L(Item(label), "content.sell_price").OfType<Dictionary<string, object>>().FirstOrDefault(p => p.Keys.All(asked.ContainsKey));
			if (price == null) throw Fail.Conflict(label + " has no sell price in the requested currencies");
			Change(profileId, price, Obj(label, 1L), quantity);
			return CreatedTransaction(c, Transaction(c, "Sell", profileId, Obj("item_label", label, "quantity", quantity, "requested_price", asked, "price", price)));
		}

		private Reply Gacha(Call c)
		{
			List<Dictionary<string, object>> orders;
			if (c.Is("POST", 1)) orders = new List<Dictionary<string, object>> { c.Data };
			else if (c.Is("POST", 2) && c.Seg(1) == "multiple") orders = L(c.Body, "gachas_to_draw").OfType<Dictionary<string, object>>().ToList();
			else throw Unknown(c);
			string profileId = Req(c.Body, "profile_id");
			var cost = new Dictionary<string, object>();
			var plans = new List<KeyValuePair<Dictionary<string, object>, long>>();
			foreach (var order in orders)
			{
				var config = Resource(Req(order, "gacha_name"), null, "GachaConfig");
				if (config == null) throw Fail.NotFound("No GachaConfig " + S(order, "gacha_name"));
				var since = S(config, "content.available_since");
				var until = S(config, "content.available_to");
				if ((since != null && Date(since) > DateTime.UtcNow) || (until != null && Date(until) < DateTime.UtcNow))
					throw Fail.Conflict("Gacha " + S(order, "gacha_name") + " is not available now");
				var price = D(order, "price");
				var prices = L(config, "content.prices").OfType<Dictionary<string, object>>().ToList();
				var offer = prices.Count == 0 ? Obj("draws", Math.Max(1, N(price, "draws")))
					: prices.FirstOrDefault(p => price != null && N(p, "draws") == N(price, "draws") && Same(D(p, "price"), D(price, "price")));
				if (offer == null) throw Fail.Conflict("Not a price of gacha " + S(order, "gacha_name"));
				foreach (var pair in D(offer, "price") ?? None)
					AddTo(cost, pair.Key, N(pair.Value));
				plans.Add(new KeyValuePair<Dictionary<string, object>, long>(config, N(offer, "draws")));
			}
			Change(profileId, null, cost);
			var rewards = new List<object>();
			var gained = new Dictionary<string, object>();
			foreach (var plan in plans)
			{
				var table = L(plan.Key, "content.rewards").OfType<Dictionary<string, object>>().ToList();
				for (long draw = 0; draw < plan.Value; draw++)
				{
					var reward = Weighted(table);
					long quantity = Get(reward, "quantity") != null ? N(reward, "quantity")
						: random.Next((int)N(reward, "quantity_min"), (int)Math.Max(N(reward, "quantity_min"), N(reward, "quantity_max")) + 1);
					rewards.Add(Obj("item_label", S(reward, "item_label"), "quantity", quantity, "origin", S(plan.Key, "label")));
					AddTo(gained, S(reward, "item_label"), quantity);
				}
			}
			Change(profileId, gained, null);
			return CreatedTransaction(c, Transaction(c, "GachaDraw", profileId, Obj("rewards", rewards, "user_data", S(c.Body, "user_data"))));
		}

		private Dictionary<string, object> Weighted(List<Dictionary<string, object>> table)
		{
			long total = table.Sum(r => N(r, "weight"));
			if (total <= 0) throw Fail.Conflict("The gacha has no reward to draw");
			long roll = (long)(random.NextDouble() * total);
			foreach (var reward in table)
			{
				roll -= N(reward, "weight");
				if (roll < 0) return reward;
			}
			return table[table.Count - 1];
		}

		private Reply Upgrades(Call c)
		{
			if (c.Is("GET", 3)) return Ok(new[] { Must("upgrades", c.Seg(2)) });
			if (c.Is("GET", 2)) return Ok(Select(All("upgrades"), c));
			if (c.Is("POST", 2) && c.Seg(1) == "start")
			{
				string profileId = Req(c.Body, "profile_id"), label = Req(c.Body, "item_label");
				var asked = D(c.Body, "upgrade_price");
				var terms = L(Item(label), "content.upgrade_prices").OfType<Dictionary<string, object>>()
					.FirstOrDefault(p => Same(D(p, "price"), D(asked, "price")) && N(p, "duration_seconds") == N(asked, "duration_seconds"));
				if (terms == null) throw Fail.Conflict("Not an upgrade price of " + label);
				if (All("upgrades").Any(u => S(u, "profile_id") == profileId && S(u, "item_label") == label))
					throw Fail.Conflict(label + " is already being upgraded");
				Change(profileId, null, D(terms, "price"));
				terms = Copy(terms);
				if (S(asked, "upgraded_by") != null) terms["upgraded_by"] = S(asked, "upgraded_by");
				DateTime now = DateTime.UtcNow;
				var upgrade = Insert("upgrades", Obj("application_id", c.App, "profile_id", profileId, "item_label", label, "inventory_name", "default",
					"start_date", Iso(now), "end_date", Iso(now.AddSeconds(N(terms, "duration_seconds"))), "upgrade_price", terms,
					"status_map", new Dictionary<string, object>(), "properties", Obj("user_data", S(c.Body, "user_data"))));
				return Created(upgrade, Url("upgrades", c.App, S(upgrade, "id")));
			}
			if (!c.Is("POST", 2) || (c.Seg(1) != "finish" && c.Seg(1) != "speedup")) throw Unknown(c);
			var running = Must("upgrades", Req(c.Body, "id"));
			double secondsLeft = (Date(running["end_date"]) - DateTime.UtcNow).TotalSeconds;
			var fee = new Dictionary<string, object>();
			if (c.Seg(1) == "finish" && secondsLeft > 0)
				throw Fail.Conflict("The upgrade ends at " + running["end_date"]);
			if (c.Seg(1) == "speedup" && secondsLeft > 0)
			{
				// fee = base speed-up price x share of the time left, shaped by the factors a*r^2 + b*r + c when given
				var terms = D(running, "upgrade_price");
				var factors = D(terms, "speedup_factors");
				double left = secondsLeft / Math.Max(1, N(terms, "duration_seconds"));
				double share = factors == null ? left : Real(factors, "factor_a") * left * left + Real(factors, "factor_b") * left + Real(factors, "factor_c");
				foreach (var pair in D(terms, "speedup_price") ?? None)
					fee[pair.Key] = (long)Math.Ceiling(N(pair.Value) * Math.Max(0, share));
				var maximum = D(c.Body, "speedup_price") ?? new Dictionary<string, object>();
				foreach (var pair in fee)
					if (N(pair.Value) > Quantity(maximum, pair.Key))
						throw Fail.Conflict("The speed-up costs " + pair.Value + " " + pair.Key + ", more than offered");
			}
			string owner = S(running, "profile_id"), produced = S(running, "item_label");
			Change(owner, Obj(produced, 1L), fee);
			All("upgrades").Remove(running);
			return CreatedTransaction(c, Transaction(c, "ItemUpgrade", owner, Obj("produced_item", produced, "price", running["upgrade_price"],
				"speedup_fee", fee, "user_data", S(running, "properties.user_data"))));
		}

		private Reply Iap(Call c)
		{
			if (c.Is("POST", 3) && c.Seg(2) == "start")
			{
				string profileId = Req(c.Body, "profile_id"), packageId = Req(c.Body, "package_id");
				Must("profiles", profileId);
				var transaction = Transaction(c, "IAP", profileId, Obj("store", c.Seg(1), "package_id", packageId,
					"package_store_id", S(Resource(packageId, null, "IAPPackage"), "content.store_id")));
				transaction["status"] = "started";
				return CreatedTransaction(c, transaction);
			}
			if (c.Is("POST", 3) && (c.Seg(2) == "buy" || c.Seg(2) == "validate"))
				throw new Fail(402, "/payment-required", "The " + c.Seg(1) + " store stand-in reports this purchase as not paid");
			throw Unknown(c);
		}

		/// <summary>/profiles/{app}/{pid}/{label}, {label}_progress, {label}_reset, per the PeriodicRewardSettings resource {label} (its exact_rewards).</summary>
		private Reply PeriodicReward(Call c, string profileId, string part)
		{
			string label = part.EndsWith("_progress") ? part.Substring(0, part.Length - 9) : part.EndsWith("_reset") ? part.Substring(0, part.Length - 6) : part;
			var content = D(Resource(label, null, "PeriodicRewardSettings"), "content");
			if (content == null) throw Fail.NotFound("No PeriodicRewardSettings " + label);
			long minutes = N(content, "minutes_between_reset") > 0 ? N(content, "minutes_between_reset")
				: N(content, "hours_between_resets") > 0 ? N(content, "hours_between_resets") * TimeSpan.MinutesPerHour : TimeSpan.MinutesPerDay;
			DateTime anchor = DateTime.UnixEpoch.AddHours(N(content, "reset_hour"));
			Func<DateTime, long> period = t => (long)Math.Floor((t - anchor).TotalMinutes / minutes);
			var status = All("transactions").FirstOrDefault(t => S(t, "type") == "PeriodicRewardStatus" && S(t, "profile_id") == profileId);
			object raw = null;
			if (status != null) D(status, "properties").TryGetValue(label, out raw);
			var entry = raw as Dictionary<string, object>;
			long streak = N(entry, "streak"), now = period(DateTime.UtcNow);
			long last = entry == null ? long.MinValue : period(Date(entry["last_claim_date"]));
			bool continued = last >= now - 1 || S(content, "exact_rewards.mode") == "allow_holes";
			if (c.Is("GET", 4) && part != label && part.EndsWith("_progress"))
				return Ok(continued ? streak : 0);
			if (c.Is("GET", 4) && part != label)
				return Ok(Obj("current_time", Now(), "reset_time", Iso(anchor.AddMinutes((entry == null ? now : last + 1) * minutes))));
			if (!c.Is("POST", 4) || part != label) throw Unknown(c);
			if (last == now) throw Fail.Conflict(label + " was already claimed in this period");
			streak = continued ? streak + 1 : 1;
			var days = L(content, "exact_rewards.rewards").OfType<Dictionary<string, object>>().ToList();
			string onMax = S(content, "exact_rewards.on_reaching_max");
			long lastDay = days.Count == 0 ? 0 : days.Max(r => N(r, "day"));
			if (streak > lastDay && onMax == "reset") streak = 1;
			var items = streak <= lastDay || onMax == "assign_best" ? D(days.FirstOrDefault(r => N(r, "day") == Math.Min(streak, lastDay)), "items") : null;
			var reward = items == null ? new Dictionary<string, object>() : Copy(items);
			Change(profileId, reward, null);
			if (status == null) status = Transaction(c, "PeriodicRewardStatus", profileId, new Dictionary<string, object>());
			D(status, "properties")[label] = Obj("streak", streak, "last_claim_date", Now());
			return CreatedTransaction(c, Transaction(c, label == "daily_reward" ? "DailyReward" : label, profileId, Obj("day", streak, "reward", reward)));
		}

		/// <summary>/profiles/{app}/{pid}/achievements[/claim_reward], against the Achievement resources.</summary>
		private Reply Achievements(Call c, string profileId)
		{
			var record = All("achievements").FirstOrDefault(a => S(a, "profile_id") == profileId)
				?? Insert("achievements", Obj("profile_id", profileId, "properties", Obj("progress", new Dictionary<string, object>(), "reward_received", new Dictionary<string, object>())));
			var progress = D(record, "properties.progress");
			var received = D(record, "properties.reward_received");
			if (c.Is("GET", 4)) return Ok(record);
			if (c.Is("PUT", 4))
			{
				var update = D(c.Body, "progress");
				if (update == null) throw Fail.BadRequest("Missing progress");
				foreach (var pair in update)
					Achievement(pair.Key);
				foreach (var pair in update)
				{
					progress[pair.Key] = N(pair.Value);
					var achievement = Achievement(pair.Key);
					if (Get(achievement, "content.auto_claim_reward") as bool? != false && !received.ContainsKey(pair.Key) && N(pair.Value) >= N(achievement, "content.requirement"))
					{
						received[pair.Key] = true;
						var items = Bundle(L(achievement, "content.reward"));
						Change(profileId, items, null);
						Transaction(c, "AchievementReward", profileId, Obj("achievement_label", pair.Key, "reward", items));
					}
				}
				return Done();
			}
			if (c.Is("POST", 5) && c.Seg(4) == "claim_reward")
			{
				var labels = L(c.Body, "achievements_to_claim").Select(Text).Distinct().ToList();
				if (labels.Count == 0) throw Fail.BadRequest("No achievement to claim");
				foreach (string label in labels)
				{
					if (received.ContainsKey(label)) throw Fail.Conflict("The reward of " + label + " was already received");
					if (Quantity(progress, label) < N(Achievement(label), "content.requirement")) throw Fail.Conflict(label + " is not reached yet");
				}
				var rewards = new Dictionary<string, object>();
				foreach (string label in labels)
				{
					received[label] = true;
					rewards[label] = L(Achievement(label), "content.reward");
					Change(profileId, Bundle(L(Achievement(label), "content.reward")), null);
				}
				return CreatedTransaction(c, Transaction(c, "ClaimedAchievementRewards", profileId, Obj("rewards", rewards)));
			}
			throw Unknown(c);
		}

		private Dictionary<string, object> Achievement(string label)
		{
			var achievement = Resource(label, null, "Achievement");
			if (achievement == null) throw Fail.NotFound("No Achievement resource " + label);
			return achievement;
		}
	}
}
