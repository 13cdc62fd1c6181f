using System.Collections.Generic;

namespace Selrolor.Belvinia
{
	public class FilterOperator : EnumValue<string>
	{
		public FilterOperator(string value) : base(value) { }
	}

	public static class FilterOperators
	{
		public new static readonly FilterOperator Equals = new FilterOperator("eq");
		public static readonly FilterOperator NotEquals = new FilterOperator("ne");
		public static readonly FilterOperator Greater = new FilterOperator("gt");
		public static readonly FilterOperator Lesser = new FilterOperator("lt");
		public static readonly FilterOperator GreaterEquals = new FilterOperator("ge");
		public static readonly FilterOperator LesserEquals = new FilterOperator("le");
	}

	public class PropertyCastType : EnumValue<string>
	{
		public PropertyCastType(string value) : base(value) { }
	}

	public static class PropertyCastTypes
	{
		public static readonly PropertyCastType Integer = new PropertyCastType("integer");
	}

	public class SortOrder : EnumValue<string>
	{
		public SortOrder(string value) : base(value) { }
	}

	public static class SortOrders
	{
		public static readonly SortOrder Ascending = new SortOrder("asc");
		public static readonly SortOrder Descending = new SortOrder("desc");
	}

	public class Filter
	{
		public object Value { get; set; }
		public FilterOperator Operator { get; set; }
		public PropertyCastType PropertyCastType { get; set; }
	}

	/// <summary>
	/// Filters by field name; a field may hold two filters (a range), setting it by name replaces them.
	/// </summary>
	public class FilterCollection : List<KeyValuePair<string, Filter>>
	{
		public Filter this[string field]
		{
			set
			{
				RemoveAll(pair => pair.Key == field);
				Add(new KeyValuePair<string, Filter>(field, value));
			}
		}
	}

	public class SearchCollection : Dictionary<string, string>
	{
	}

	public class JoinCollection : Dictionary<string, IEnumerable<string>>
	{
	}

	public class OrderBy
	{
		public string Field { get; private set; }
		public PropertyCastType PropertyCastType { get; private set; }
		public SortOrder Order { get; private set; }

		public OrderBy(EntityField field, SortOrder order)
		{
			Field = field.Value;
			Order = order;
		}
	}

	/// <summary>
	/// What a list request asks of the server: filters, searches, joined data, paging and order.
	/// </summary>
	public class Criteria
	{
		public FilterCollection Filters { get; private set; }
		public SearchCollection Searches { get; private set; }
		public JoinCollection Joins { get; private set; }
		public uint? Limit { get; set; }
		public uint? Offset { get; set; }
		public OrderBy OrderBy { get; set; }
		public IDictionary<string, object> Parameters { get; private set; }

		public Criteria()
		{
			Filters = new FilterCollection();
			Searches = new SearchCollection();
			Joins = new JoinCollection();
			Parameters = new Dictionary<string, object>();
		}

		public void SetFieldFilter(EntityField field, object value)
		{
			Filters[field.Value] = new Filter { Value = value };
		}

		public void SetFieldFilterBetween(EntityField field, object from, object to)
		{
			Filters[field.Value] = new Filter { Value = from, Operator = FilterOperators.GreaterEquals };
			Filters.Add(new KeyValuePair<string, Filter>(field.Value, new Filter { Value = to, Operator = FilterOperators.LesserEquals }));
		}

		public void SetFieldSearch(EntityField field, string text)
		{
			Searches[field.Value] = text;
		}

		public void SetPropertyFilter(string property, object value, FilterOperator filterOperator = null, PropertyCastType castType = null)
		{
			Filters["properties." + property] = new Filter { Value = value, Operator = filterOperator, PropertyCastType = castType };
		}
	}

	public class ResourceCriteria : Criteria
	{
		public uint? Version
		{
			get { return Parameters.ContainsKey("version") ? (uint?)Parameters["version"] : null; }
			set { if (value.HasValue) Parameters["version"] = value.Value; else Parameters.Remove("version"); }
		}
	}
}
