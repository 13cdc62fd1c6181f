// Stand-in for the Belvinia game server: the in-memory document store, its seeding from the data folder,
// and the one place where the SDK's query grammar (filter/search/order/limit/offset) is applied.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Selrolor.Belvinia.ServerStandIn
{
	public partial class BelviniaServer
	{
		private static readonly string[] SeededCollections = { "resources", "leaderboards" };
		private static readonly string[] Operators = { "eq", "ne", "gt", "lt", "ge", "le" };
		private static readonly string[] Casts = { "integer" };

		private readonly Dictionary<string, List<Dictionary<string, object>>> collections = new Dictionary<string, List<Dictionary<string, object>>>();
		private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
		private readonly Random random = new Random();

		/// <summary>data/resources/*.json and data/leaderboards/*.json: JSON arrays of entities as the SDK reads them.</summary>
		private void Seed()
		{
			foreach (string name in SeededCollections)
			{
				string folder = System.IO.Path.Combine(dataDirectory, name);
				if (!Directory.Exists(folder)) continue;
				foreach (string file in Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
				{
					object parsed = Json.Parse(File.ReadAllText(file));
					foreach (object entity in parsed as List<object> ?? new List<object> { parsed })
						Insert(name, (Dictionary<string, object>)entity);
				}
			}
		}

		private List<Dictionary<string, object>> All(string name)
		{
			List<Dictionary<string, object>> collection;
			if (!collections.TryGetValue(name, out collection))
				collections[name] = collection = new List<Dictionary<string, object>>();
			return collection;
		}

		private Dictionary<string, object> Find(string name, string id)
		{
			return All(name).FirstOrDefault(e => S(e, "id") == id);
		}

		private Dictionary<string, object> Must(string name, string id)
		{
			var entity = Find(name, id);
			if (entity == null) throw Fail.NotFound("No " + name + " entity with id " + id);
			return entity;
		}

		private Dictionary<string, object> Insert(string name, Dictionary<string, object> entity)
		{
			if (S(entity, "id") == null) entity["id"] = NewId();
			All(name).Add(entity);
			return entity;
		}

		/// <summary>A resource by id or label (and resource_type), the given version or else the highest.</summary>
		private Dictionary<string, object> Resource(string idOrLabel, string version, params string[] types)
		{
			return All("resources")
				.Where(r => (S(r, "id") == idOrLabel || S(r, "label") == idOrLabel) && (types.Length == 0 || types.Contains(S(r, "resource_type"))))
				.Where(r => version == null || Text(Get(r, "version")) == version)
				.OrderByDescending(r => N(Get(r, "version")))
				.FirstOrDefault();
		}

		/// <summary>
		/// Applies filter.{field}[.{op}][.{cast}], search.{field}, order.{field}[.{cast}], offset and limit (default 100).
		/// Fields may be dotted paths into the entity ("properties.X"). Filters on fields listed in ownFilters are left to the caller.
		/// </summary>
		private static List<Dictionary<string, object>> Select(IEnumerable<Dictionary<string, object>> items, Call c, bool page = true, params string[] ownFilters)
		{
			IEnumerable<Dictionary<string, object>> result = items;
			string orderField = null;
			bool descending = false;
			foreach (var pair in c.Query)
			{
				string key = pair.Key, value = pair.Value;
				if (key.StartsWith("filter.", StringComparison.Ordinal))
				{
					string field = key.Substring(7), op = "eq", cast = null;
					if (Casts.Contains(Last(field))) { cast = Last(field); field = Trim(field); }
					if (Operators.Contains(Last(field))) { op = Last(field); field = Trim(field); }
					if (!ownFilters.Contains(field))
						result = result.Where(e => Matches(Get(e, field), op, cast, value));
				}
				else if (key.StartsWith("search.", StringComparison.Ordinal))
				{
					string field = key.Substring(7);
					result = result.Where(e => Text(Get(e, field)).IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0);
				}
				else if (key.StartsWith("order.", StringComparison.Ordinal))
				{
					orderField = key.Substring(6);
					if (Casts.Contains(Last(orderField))) orderField = Trim(orderField);
					descending = value.StartsWith("desc", StringComparison.OrdinalIgnoreCase);
				}
			}
			if (orderField != null)
			{
				var comparer = Comparer<object>.Create(CompareValues);
				result = descending ? result.OrderByDescending(e => Get(e, orderField), comparer) : result.OrderBy(e => Get(e, orderField), comparer);
			}
			if (!page) return result.ToList();
			long offset = N(c.Param("offset")), limit = c.Param("limit") == null ? 100 : N(c.Param("limit"));
			return result.Skip((int)offset).Take((int)limit).ToList();
		}

		private static string Last(string dotted)
		{
			return dotted.Substring(dotted.LastIndexOf('.') + 1);
		}

		private static string Trim(string dotted)
		{
			return dotted.Substring(0, Math.Max(0, dotted.LastIndexOf('.')));
		}

		private static bool Matches(object have, string op, string cast, string want)
		{
			if (op == "eq") return want.Split(',').Any(w => Compare(have, w, cast) == 0);
			if (op == "ne") return want.Split(',').All(w => Compare(have, w, cast) != 0);
			int? order = Compare(have, want, cast);
			if (order == null) return false;
			switch (op)
			{
				case "gt": return order > 0;
				case "lt": return order < 0;
				case "ge": return order >= 0;
				default: return order <= 0;
			}
		}

		private static int? Compare(object have, string want, string cast)
		{
			if (have == null) return want.Length == 0 ? 0 : (int?)null;
			if (have is bool) return string.Compare(Text(have), want, StringComparison.OrdinalIgnoreCase);
			double a, b;
			if ((cast != null || !(have is string)) && TryNumber(have, out a) && TryNumber(want, out b)) return a.CompareTo(b);
			string text = Text(have);
			DateTime x, y;
			if (text.Length >= 19 && text[10] == 'T' && TryDate(text, out x) && TryDate(want, out y)) return x.CompareTo(y);
			return Math.Sign(string.CompareOrdinal(text, want));
		}

		private static int CompareValues(object a, object b)
		{
			if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			double x, y;
			if (!(a is string) && !(b is string) && TryNumber(a, out x) && TryNumber(b, out y)) return x.CompareTo(y);
			return string.CompareOrdinal(Text(a), Text(b));
		}

		private static bool TryNumber(object value, out double number)
		{
			return double.TryParse(Text(value), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}

		private static bool TryDate(string text, out DateTime date)
		{
			return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date);
		}

		// ---- plain dictionary helpers ----

		/// <summary>A dictionary of the pairs whose value is not null.</summary>
		private static Dictionary<string, object> Obj(params object[] keysAndValues)
		{
			var dict = new Dictionary<string, object>();
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
				if (keysAndValues[i + 1] != null) dict[(string)keysAndValues[i]] = keysAndValues[i + 1];
			return dict;
		}

		private static object Get(Dictionary<string, object> entity, string dotted)
		{
			object current = entity;
			foreach (string part in dotted.Split('.'))
			{
				var dict = current as Dictionary<string, object>;
				if (dict == null || !dict.TryGetValue(part, out current)) return null;
			}
			return current;
		}

		private static void Put(Dictionary<string, object> entity, string dotted, object value)
		{
			string[] parts = dotted.Split('.');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				var next = D(entity, parts[i]);
				if (next == null) entity[parts[i]] = next = new Dictionary<string, object>();
				entity = next;
			}
			entity[parts[parts.Length - 1]] = value;
		}

		private static string Text(object value)
		{
			if (value == null) return "";
			if (value is bool) return (bool)value ? "true" : "false";
			if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static string S(Dictionary<string, object> dict, string key)
		{
			return dict == null ? null : Get(dict, key) as string;
		}

		private static long N(object value)
		{
			double number;
			return value != null && TryNumber(value, out number) ? (long)Math.Round(number) : 0;
		}

		private static long N(Dictionary<string, object> dict, string key)
		{
			return N(Get(dict, key));
		}

		private static double Real(Dictionary<string, object> dict, string key)
		{
			double number;
			return dict != null && TryNumber(Get(dict, key), out number) ? number : 0;
		}

		private static Dictionary<string, object> D(Dictionary<string, object> dict, string key)
		{
			return Get(dict, key) as Dictionary<string, object>;
		}

		private static List<object> L(Dictionary<string, object> dict, string key)
		{
			return Get(dict, key) as List<object> ?? new List<object>();
		}

		private static bool True(Dictionary<string, object> dict, string key)
		{
			return Get(dict, key) as bool? == true;
		}

		/// <summary>A required non-empty string from a request body; 400 otherwise.</summary>
		private static string Req(Dictionary<string, object> body, string key)
		{
			string value = S(body, key);
			if (string.IsNullOrEmpty(value)) throw Fail.BadRequest("Missing " + key);
			return value;
		}

		private static Dictionary<string, object> Copy(Dictionary<string, object> entity)
		{
			return new Dictionary<string, object>(entity);
		}

		/// <summary>Writes the body's fields into the entity: "properties" merges, properties_to_remove removes, fixed keys stay.</summary>
		private static void Merge(Dictionary<string, object> entity, Dictionary<string, object> body, params string[] fixedKeys)
		{
			foreach (var pair in body)
			{
				if (fixedKeys.Contains(pair.Key) || pair.Key == "id" || pair.Key == "properties_to_remove") continue;
				if (pair.Key == "properties" && pair.Value is Dictionary<string, object>)
				{
					var properties = D(entity, "properties");
					if (properties == null) entity["properties"] = properties = new Dictionary<string, object>();
					foreach (var property in (Dictionary<string, object>)pair.Value)
						properties[property.Key] = property.Value;
				}
				else
					entity[pair.Key] = pair.Value;
			}
			foreach (object name in L(body, "properties_to_remove"))
			{
				var properties = D(entity, "properties");
				if (properties != null) properties.Remove(Text(name));
			}
		}
	}
}
