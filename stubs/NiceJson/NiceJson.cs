// Stand-in for NiceJson (NiceJson): JSON nodes with casts and indexers; the parsing is System.Text.Json's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace NiceJson
{
	public abstract class JsonNode
	{
		public virtual JsonNode this[string key] { get { throw new InvalidCastException(); } }
		public virtual JsonNode this[int index] { get { throw new InvalidCastException(); } }

		public static JsonNode ParseJsonString(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) return From(doc.RootElement);
		}

		static JsonNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject o = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject()) o.dict[p.Name] = From(p.Value);
					return o;
				case JsonValueKind.Array:
					JsonArray a = new JsonArray();
					foreach (JsonElement i in e.EnumerateArray()) a.list.Add(From(i));
					return a;
				case JsonValueKind.String: return new JsonBasic(e.GetString());
				case JsonValueKind.Number: return new JsonBasic(e.GetDouble());
				case JsonValueKind.True:
				case JsonValueKind.False: return new JsonBasic(e.GetBoolean());
				default: return new JsonBasic(null);
			}
		}

		object Value { get { return ((JsonBasic)this).ValueObject; } }
		public static explicit operator float(JsonNode n) { return Convert.ToSingle(n.Value, CultureInfo.InvariantCulture); }
		public static explicit operator int(JsonNode n) { return (int)Convert.ToDouble(n.Value, CultureInfo.InvariantCulture); }
	}

	public class JsonBasic : JsonNode
	{
		public readonly object ValueObject;
		public JsonBasic(object value) { ValueObject = value; }
		public override string ToString() { return Convert.ToString(ValueObject, CultureInfo.InvariantCulture); }
	}

	public class JsonArray : JsonNode
	{
		internal readonly List<JsonNode> list = new List<JsonNode>();
		public int Count { get { return list.Count; } }
		public override JsonNode this[int index] { get { return list[index]; } }
	}

	public class JsonObject : JsonNode
	{
		internal readonly Dictionary<string, JsonNode> dict = new Dictionary<string, JsonNode>();
		public ICollection<JsonNode> Values { get { return dict.Values; } }
		public override JsonNode this[string key] { get { return dict[key]; } }
	}
}
