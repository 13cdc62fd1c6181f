using System;
using System.Collections.Generic;
using System.Globalization;

namespace Selrolor.Belvinia.Utils
{
	public static class Utils
	{
		private const string ISODateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";

		public static DateTime FromISODateTimeFormat(this string text)
		{
			return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}

		public static string ToISODateTimeFormat(DateTime time)
		{
			return time.ToUniversalTime().ToString(ISODateTimeFormat, CultureInfo.InvariantCulture);
		}

		public static IList<IDictionary<string, object>> TryConvertToListOfDictionaries(IList<object> list)
		{
			var result = new List<IDictionary<string, object>>();
			foreach (var element in list)
			{
				var dict = element as IDictionary<string, object>;
				if (dict == null)
					throw new ArgumentException("Can't convert to list of dictionaries");
				result.Add(dict);
			}
			return result;
		}
	}

	public static class IDictionaryExtensions
	{
		public static void SetIfNotNull(this IDictionary<string, object> dict, string key, object value)
		{
			if (value != null)
				dict[key] = value;
		}

		public static void SetIfNotNull(this IDictionary<string, object> dict, EntityField field, object value)
		{
			dict.SetIfNotNull(field.Value, value);
		}

		public static IDictionary<string, uint> ConvertValuesToUint(this IDictionary<string, object> dict)
		{
			var result = new Dictionary<string, uint>();
			foreach (var pair in dict)
				result[pair.Key] = Convert.ToUInt32(pair.Value);
			return result;
		}
	}

	public static class Arg
	{
		public static void AssertParameterIsNotNullOrEmpty(string name, string value)
		{
			if (string.IsNullOrEmpty(value))
				throw new ArgumentException(name + " cannot be null or empty");
		}
	}
}
