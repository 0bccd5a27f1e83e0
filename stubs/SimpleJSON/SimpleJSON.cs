// Stand-in for the SimpleJSON fork that the project uses (JObject as the base node,
// JSONClass, JArray, JSONData, JSON.Parse). Only the members the project calls.
// Parsing and writing are handed on to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using NJ = Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public class JObject : IEnumerable
	{
		public virtual JObject this[string key] { get { return null; } set { } }
		public virtual JObject this[int index] { get { return null; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return ""; } set { } }
		public virtual void Add(string key, JObject item) { }
		public virtual void Add(JObject item) { Add("", item); }
		public virtual JObject Remove(string key) { return null; }
		public virtual IEnumerable<JObject> Childs { get { yield break; } }
		public IEnumerator GetEnumerator() { return Childs.GetEnumerator(); }

		public JSONClass AsObject { get { return this as JSONClass; } }
		public JArray AsArray { get { return this as JArray; } }

		public static implicit operator JObject(string s) { return new JSONData(s); }
		public static implicit operator string(JObject d) { return d == null ? null : d.Value; }

		public static JObject Parse(string text) { return JSON.Parse(text); }

		internal virtual void Write(JsonWriter w) { w.WriteNull(); }

		public override string ToString()
		{
			var sw = new StringWriter(CultureInfo.InvariantCulture);
			using (var w = new JsonTextWriter(sw))
				Write(w);
			return sw.ToString();
		}
	}

	public class JSONClass : JObject
	{
		public Dictionary<string, JObject> m_Dict = new Dictionary<string, JObject>();

		public override JObject this[string key]
		{
			get { JObject v; return m_Dict.TryGetValue(key, out v) ? v : null; }
			set { m_Dict[key] = value; }
		}
		public override JObject this[int index]
		{
			get { return index < 0 || index >= m_Dict.Count ? null : new List<JObject>(m_Dict.Values)[index]; }
			// Setting by index does nothing in this stub, whereas SimpleJSON's JSONClass replaces
			// the value at that position when the index is in range.
			set { }
		}
		public override int Count { get { return m_Dict.Count; } }
		public IEnumerable<string> Keys { get { return m_Dict.Keys; } }
		/// <summary>
		/// Only a null key gets a fresh Guid here, so Add(item) keeps overwriting the entry stored
		/// under the empty key; SimpleJSON gives an empty key a Guid too.
		/// </summary>
		public override void Add(string key, JObject item) { m_Dict[key ?? System.Guid.NewGuid().ToString()] = item; }
		public override JObject Remove(string key)
		{
			JObject v;
			if (!m_Dict.TryGetValue(key, out v)) return null;
			m_Dict.Remove(key);
			return v;
		}
		public override IEnumerable<JObject> Childs { get { return m_Dict.Values; } }

		internal override void Write(JsonWriter w)
		{
			w.WriteStartObject();
			foreach (var kv in m_Dict)
			{
				w.WritePropertyName(kv.Key);
				if (kv.Value == null) w.WriteNull(); else kv.Value.Write(w);
			}
			w.WriteEndObject();
		}
	}

	public class JArray : JObject
	{
		private List<JObject> m_List = new List<JObject>();

		public override JObject this[int index]
		{
			get { return index < 0 || index >= m_List.Count ? null : m_List[index]; }
			set { if (index < 0 || index >= m_List.Count) m_List.Add(value); else m_List[index] = value; }
		}
		public override int Count { get { return m_List.Count; } }
		public override void Add(string key, JObject item) { m_List.Add(item); }
		public override IEnumerable<JObject> Childs { get { return m_List; } }

		internal override void Write(JsonWriter w)
		{
			w.WriteStartArray();
			foreach (var n in m_List)
			{
				if (n == null) w.WriteNull(); else n.Write(w);
			}
			w.WriteEndArray();
		}
	}

	public class JSONData : JObject
	{
		private string m_Data;

		public JSONData(string aData) { m_Data = aData; }

		public override string Value { get { return m_Data ?? ""; } set { m_Data = value; } }

		internal override void Write(JsonWriter w) { w.WriteValue(m_Data ?? ""); }
	}

	public static class JSON
	{
		public static JObject Parse(string aJSON)
		{
			if (string.IsNullOrEmpty(aJSON)) return null;
			var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };
			NJ.JToken token;
			try { token = NJ.JToken.ReadFrom(reader); }
			catch (JsonException) { return null; }
			return From(token);
		}

		static JObject From(NJ.JToken token)
		{
			switch (token.Type)
			{
				case NJ.JTokenType.Object:
					var c = new JSONClass();
					foreach (var p in ((NJ.JObject)token).Properties())
						c.Add(p.Name, From(p.Value));
					return c;
				case NJ.JTokenType.Array:
					var a = new JArray();
					foreach (var t in (NJ.JArray)token)
						a.Add(From(t));
					return a;
				case NJ.JTokenType.Null:
				case NJ.JTokenType.Undefined:
					return new JSONData("");
				case NJ.JTokenType.Boolean:
					return new JSONData((bool)token ? "true" : "false");
				default:
					return new JSONData(System.Convert.ToString(((NJ.JValue)token).Value, CultureInfo.InvariantCulture));
			}
		}
	}
}
