// Stand-in for UnityEngine.JsonUtility: the fields Unity serializes (public or [SerializeField]), to and from JSON.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
                return "";
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(writer, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            using (JsonDocument document = JsonDocument.Parse(json))
                return ReadObject(document.RootElement, type);
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            foreach (FieldInfo f in Serializer.Fields(obj.GetType()))
            {
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj), f.FieldType, depth);
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
                writer.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool))
                writer.WriteBooleanValue((bool)value);
            else if (type.IsEnum || type.IsPrimitive)
                writer.WriteRawValue(Convert.ToString(type.IsEnum ? Convert.ChangeType(value, Enum.GetUnderlyingType(type)) : value, CultureInfo.InvariantCulture));
            else if (typeof(Object).IsAssignableFrom(type))
            {
                writer.WriteStartObject();
                writer.WriteNumber("instanceID", value != null ? ((Object)value).GetInstanceID() : 0);
                writer.WriteEndObject();
            }
            else if (type.IsArray || Serializer.IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                        WriteValue(writer, item, element, depth);
                }
                writer.WriteEndArray();
            }
            else if (depth < 7)
                WriteObject(writer, value ?? Serializer.NewInstance(type), depth + 1);
            else
                writer.WriteNullValue();
        }

        static object ReadObject(JsonElement json, Type type)
        {
            object obj = Serializer.NewInstance(type);
            foreach (FieldInfo f in Serializer.Fields(type))
            {
                JsonElement value;
                if (json.TryGetProperty(f.Name, out value))
                    f.SetValue(obj, ReadValue(value, f.FieldType));
            }
            return obj;
        }

        static object ReadValue(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return json.GetString();
            if (type == typeof(bool))
                return json.GetBoolean();
            if (type.IsEnum)
                return Enum.ToObject(type, json.GetInt64());
            if (type == typeof(float) || type == typeof(double))
                return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type == typeof(ulong))
                return json.GetUInt64();
            if (type.IsPrimitive)
                return Convert.ChangeType(json.GetInt64(), type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type))
                return null;
            if (type.IsArray || Serializer.IsList(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(element));
                foreach (JsonElement item in json.EnumerateArray())
                    list.Add(ReadValue(item, element));
                if (!type.IsArray)
                    return list;
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return ReadObject(json, type);
        }
    }
}
