using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Selrolor.Belvinia
{
	public enum TextProtocols
	{
		JSON,
		XML
	}

	/// <summary>
	/// Turns the server's text answers into dictionaries and lists, and the SDK's dictionaries into text.
	/// </summary>
	public interface ITextProtocolSerializer
	{
		TextProtocols ProtocolType { get; }
		IDictionary<string, object> DeserializeSingle(string text);
		IList<object> DeserializeMany(string text);
		string SerializeSingle(IDictionary<string, object> dict);
	}
}

namespace Selrolor.Belvinia.Protocol.JSON
{
	/// <summary>
	/// JSON reader and writer of the SDK. Objects are read as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;,
	/// numbers as int where they fit, else long or double.
	/// </summary>
	public class JSONProtocolSerializer : ITextProtocolSerializer
	{
		public TextProtocols ProtocolType { get { return TextProtocols.JSON; } }

		public IDictionary<string, object> DeserializeSingle(string text)
		{
			var dict = Deserialize(text) as IDictionary<string, object>;
			if (dict == null)
				throw new ProtocolBrokenException("JSON object was expected: " + text);
			return dict;
		}

		public IList<object> DeserializeMany(string text)
		{
			var list = Deserialize(text) as IList<object>;
			if (list == null)
				throw new ProtocolBrokenException("JSON array was expected: " + text);
			return list;
		}

		public string SerializeSingle(IDictionary<string, object> dict)
		{
			return Serialize(dict);
		}

		public object Deserialize(string text)
		{
			try
			{
				using (var document = JsonDocument.Parse(text ?? string.Empty))
					return ToObject(document.RootElement);
			}
			catch (JsonException e)
			{
				throw new ProtocolBrokenException("Malformed JSON: " + e.Message);
			}
		}

		public string Serialize(object value)
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream))
					Write(writer, value);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (var property in element.EnumerateObject())
						dict[property.Name] = ToObject(property.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var item in element.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					int small;
					long large;
					if (element.TryGetInt32(out small))
						return small;
					if (element.TryGetInt64(out large))
						return large;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static void Write(Utf8JsonWriter writer, object value)
		{
			if (value == null)
				writer.WriteNullValue();
			else if (value is string)
				writer.WriteStringValue((string)value);
			else if (value is bool)
				writer.WriteBooleanValue((bool)value);
			else if (value is DateTime)
				writer.WriteStringValue(Utils.Utils.ToISODateTimeFormat((DateTime)value));
			else if (value is Enum)
				writer.WriteStringValue(value.ToString());
			else if (value is float || value is double || value is decimal)
				writer.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			else if (value is IConvertible && value.GetType().IsPrimitive)
				writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			else if (value is IDictConvertable)
				Write(writer, ((IDictConvertable)value).ToDictionary());
			else if (value is IDictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				writer.WriteStartArray();
				foreach (var item in (IEnumerable)value)
					Write(writer, item);
				writer.WriteEndArray();
			}
			else
				writer.WriteStringValue(value.ToString());
		}
	}
}
