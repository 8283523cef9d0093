// Replacement for LitJson (JSON reading): JsonMapper.ToObject parses with System.Text.Json into
// JsonData, which answers by key and position, Count, ToString and LitJson's explicit casts.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson
{
	public class JsonException : Exception
	{
		public JsonException(string message, Exception inner) : base(message, inner) { }
	}

	public static class JsonMapper
	{
		public static JsonData ToObject(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return new JsonData(doc.RootElement);
			}
			catch (System.Text.Json.JsonException e) { throw new JsonException("Invalid JSON: " + json, e); }
		}
	}

	public class JsonData
	{
		readonly object value;  // string, int, long, double, bool, List<JsonData> or Dictionary<string, JsonData>
		readonly List<string> keys;

		internal JsonData(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, JsonData> obj = new Dictionary<string, JsonData>();
					keys = new List<string>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						if (!obj.ContainsKey(p.Name)) keys.Add(p.Name);
						obj[p.Name] = p.Value.ValueKind == JsonValueKind.Null ? null : new JsonData(p.Value);
					}
					value = obj;
					break;
				case JsonValueKind.Array:
					List<JsonData> list = new List<JsonData>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(item.ValueKind == JsonValueKind.Null ? null : new JsonData(item));
					value = list;
					break;
				case JsonValueKind.String: value = e.GetString(); break;
				case JsonValueKind.True: value = true; break;
				case JsonValueKind.False: value = false; break;
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int i)) value = i;
					else if (e.TryGetInt64(out long l)) value = l;
					else value = e.GetDouble();
					break;
			}
		}

		public JsonData this[string key]
		{
			get
			{
				if (!(value is Dictionary<string, JsonData> obj)) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
				return obj[key];
			}
		}
		public JsonData this[int index]
		{
			get
			{
				if (value is List<JsonData> list) return list[index];
				if (value is Dictionary<string, JsonData> obj) return obj[keys[index]];
				throw new InvalidOperationException("Instance of JsonData is not a list");
			}
		}
		public int Count
		{
			get
			{
				if (value is List<JsonData> list) return list.Count;
				if (value is Dictionary<string, JsonData> obj) return obj.Count;
				throw new InvalidOperationException("Instance of JsonData is not a collection");
			}
		}

		public override string ToString()
		{
			if (value is Dictionary<string, JsonData>) return "JsonData object";
			if (value is List<JsonData>) return "JsonData array";
			// Doubles are written with the invariant culture here, while LitJson's ToString uses
			// the current culture, which may print a comma as the decimal separator.
			if (value is double d) return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
			return value.ToString();
		}

		static T As<T>(JsonData data, string what)
		{
			if (data == null || !(data.value is T t)) throw new InvalidCastException("Instance of JsonData doesn't hold " + what);
			return t;
		}
		public static explicit operator int(JsonData data) { return As<int>(data, "an int"); }
	}
}
