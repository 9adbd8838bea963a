// Stand-in for the SimpleJSON library: JSON nodes (the members the game calls), parsed with
// System.Text.Json. Base64 saving is the Base64 of the JSON text (UTF-8).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			using (JsonDocument doc = JsonDocument.Parse(aJSON))
				return From(doc.RootElement);
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				JSONClass c = new JSONClass();
				foreach (JsonProperty p in e.EnumerateObject()) c[p.Name] = From(p.Value);
				return c;
			case JsonValueKind.Array:
				JSONArray a = new JSONArray();
				foreach (JsonElement x in e.EnumerateArray()) a.Add(From(x));
				return a;
			case JsonValueKind.String:
				return new JSONData(e.GetString());
			default:
				return new JSONData(e.GetRawText(), false);
			}
		}
	}

	// The base node is also what a missing key or index gives: Value "", Count 0.
	public class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return new JSONNode(); } set { } }
		public virtual JSONNode this[int aIndex] { get { return new JSONNode(); } }
		public virtual string Value { get { return ""; } }
		public virtual int Count { get { return 0; } }

		public int AsInt { get { int v; return int.TryParse(Value, out v) ? v : 0; } }
		public bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); } }
		public JSONArray AsArray { get { return this as JSONArray; } }

		public override string ToString() { return "null"; }

		public string SaveToBase64()
		{
			// SimpleJSON's own SaveToBase64 encodes its binary stream format, not JSON text, so
			// data saved by one cannot be loaded by the other.
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(ToString()));
		}

		public static JSONNode LoadFromBase64(string aBase64)
		{
			return JSON.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(aBase64)));
		}

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
	}

	public class JSONData : JSONNode
	{
		string value;
		bool quoted;

		public JSONData(string aData, bool aQuoted = true) { value = aData; quoted = aQuoted; }
		public override string Value { get { return value; } }
		public override string ToString() { return quoted ? JsonSerializer.Serialize(value) : value; }
	}

	public class JSONArray : JSONNode
	{
		List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int aIndex] { get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONNode(); } }
		public override int Count { get { return list.Count; } }
		public void Add(JSONNode aItem) { list.Add(aItem); }
		public override string ToString() { return "[" + string.Join(",", list) + "]"; }
	}

	public class JSONClass : JSONNode
	{
		Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			// A missing key gives a plain JSONNode here, which is not equal to null. SimpleJSON's
			// own JSONClass returns a lazy-creator node that compares equal to null.
			get { JSONNode n; return dict.TryGetValue(aKey, out n) ? n : new JSONNode(); }
			set { dict[aKey] = value; }
		}
		public override int Count { get { return dict.Count; } }
		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, JSONNode> p in dict) parts.Add(JsonSerializer.Serialize(p.Key) + ":" + p.Value.ToString());
			return "{" + string.Join(",", parts) + "}";
		}
	}
}
