// Stand-in for the Firebase Realtime Database service behind the Firebase.Database client: one JSON tree held
// in memory, saved to firebase_database.json in Application.persistentDataPath after each write and seeded on
// first use from database.json beside the program. Nodes are never changed in place (a write copies the path
// down to it), so a snapshot can keep the node it was given. Listener events go to the main thread through
// EngineHost.Post. ".info" (connection state) lives only in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Node = System.Collections.Generic.SortedDictionary<string, object>;

namespace Firebase.Database
{
	internal static class Tree
	{
		internal enum Kind { Value, ChildAdded, ChildChanged }

		sealed class Listener
		{
			public string path;
			public Kind kind;
			public Delegate key;
			public Action<DataSnapshot> fire;
		}

		static readonly object gate = new object();
		static readonly List<Listener> listeners = new List<Listener>();
		static readonly List<string> removeOnDisconnect = new List<string>();
		static object root;
		static string loadedFrom;

		static string file { get { return Path.Combine(Application.persistentDataPath, "firebase_database.json"); } }

		static object Root()
		{
			string f = file;
			if (f != loadedFrom)
			{
				loadedFrom = f;
				string seed = Path.Combine(AppContext.BaseDirectory, "database.json");
				root = File.Exists(f) ? Parse(File.ReadAllText(f)) : File.Exists(seed) ? Parse(File.ReadAllText(seed)) : null;
			}
			return root;
		}

		// Paths: segments split on '/', empty ones dropped ("a//b/" is "a/b"; "" is the root).
		internal static string Join(string a, string b) { return string.Join("/", (a + "/" + b).Split('/', StringSplitOptions.RemoveEmptyEntries)); }

		internal static object Get(object node, string path)
		{
			foreach (string s in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
				node = node is Node n && n.TryGetValue(s, out object c) ? c : null;
			return node;
		}

		internal static object Read(string path) { lock (gate) return Get(Root(), path); }

		internal static void Set(string path, object value)
		{
			lock (gate)
			{
				object old = Root();
				root = With(old, path.Split('/', StringSplitOptions.RemoveEmptyEntries), 0, value);
				Save();
				foreach (Listener l in listeners)
				{
					object o = Get(old, l.path), n = Get(root, l.path);
					if (Same(o, n))
						continue;
					if (l.kind == Kind.Value)
						Post(l, new DataSnapshot(l.path, n));
					else if (n is Node children)
						foreach (var c in children)
						{
							object before = Get(o, c.Key);
							if (l.kind == Kind.ChildAdded ? before == null : before != null && !Same(before, c.Value))
								Post(l, new DataSnapshot(Join(l.path, c.Key), c.Value));
						}
				}
			}
		}

		static object With(object node, string[] segs, int i, object value)
		{
			if (i == segs.Length)
				return value;
			var copy = node is Node n ? new Node(n, KeyOrder.inst) : new Node(KeyOrder.inst);
			copy.TryGetValue(segs[i], out object child);
			child = With(child, segs, i + 1, value);
			if (child == null)
				copy.Remove(segs[i]);
			else
				copy[segs[i]] = child;
			return copy.Count == 0 ? null : copy;
		}

		static bool Same(object a, object b) { return ReferenceEquals(a, b) || a != null && b != null && ToJson(a) == ToJson(b); }

		static void Save()
		{
			object saved = root is Node n && n.ContainsKey(".info") ? With(root, new[] { ".info" }, 0, null) : root;
			File.WriteAllText(loadedFrom + ".tmp", saved == null ? "null" : ToJson(saved));
			File.Move(loadedFrom + ".tmp", loadedFrom, true);
		}

		/// <summary>A new listener first gets the current value (Value) or each present child (ChildAdded), then changes.</summary>
		internal static void Listen(string path, Kind kind, Delegate key, Action<DataSnapshot> fire)
		{
			lock (gate)
			{
				var l = new Listener { path = path, kind = kind, key = key, fire = fire };
				listeners.Add(l);
				object now = Get(Root(), path);
				if (kind == Kind.Value)
					Post(l, new DataSnapshot(path, now));
				else if (kind == Kind.ChildAdded && now is Node children)
					foreach (var c in children)
						Post(l, new DataSnapshot(Join(path, c.Key), c.Value));
			}
		}

		internal static void Unlisten(string path, Kind kind, Delegate key)
		{
			lock (gate) listeners.Remove(listeners.Find(l => l.path == path && l.kind == kind && Equals(l.key, key)));
		}

		static void Post(Listener l, DataSnapshot s)
		{
			EngineHost.Post(() =>
			{
				try { l.fire(s); }
				catch (Exception e) { Debug.LogError(e); }
			});
		}

		/// <summary>What the server does when this client goes away: here, when the process ends.</summary>
		internal static void RemoveOnDisconnect(string path)
		{
			lock (gate)
			{
				if (removeOnDisconnect.Count == 0)
					AppDomain.CurrentDomain.ProcessExit += (s, e) => { foreach (string p in removeOnDisconnect.ToArray()) Set(p, null); };
				if (!removeOnDisconnect.Contains(path))
					removeOnDisconnect.Add(path);
			}
		}

		// Push keys: 8 characters of milliseconds then 12 random ones, in an alphabet that sorts in ASCII order; a
		// key made in the same millisecond as the last one adds one to the random part, so keys sort by creation.
		const string pushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
		static long lastPushTime;
		static readonly int[] pushRandom = new int[12];

		internal static string PushKey()
		{
			lock (gate)
			{
				long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				if (now > lastPushTime)
					for (int i = 0; i < 12; i++) pushRandom[i] = System.Random.Shared.Next(64);
				else
				{
					now = lastPushTime;
					int i = 11;
					for (; i >= 0 && pushRandom[i] == 63; i--) pushRandom[i] = 0;
					if (i >= 0) pushRandom[i]++;
				}
				lastPushTime = now;
				var key = new char[20];
				for (int i = 7; i >= 0; i--, now /= 64) key[i] = pushChars[(int)(now % 64)];
				for (int i = 0; i < 12; i++) key[8 + i] = pushChars[pushRandom[i]];
				return new string(key);
			}
		}

		// Values as the SDK gives them: long for whole numbers, double, bool, string, Dictionary<string, object>,
		// and List<object> for a node whose keys are 0..n with more than half of them present.
		internal static object ToValue(object node)
		{
			if (!(node is Node n))
				return node;
			int last = LastIndex(n);
			if (last >= 0)
			{
				var list = new List<object>(new object[last + 1]);
				foreach (var c in n) list[int.Parse(c.Key)] = ToValue(c.Value);
				return list;
			}
			var dict = new Dictionary<string, object>();
			foreach (var c in n) dict[c.Key] = ToValue(c.Value);
			return dict;
		}

		static int LastIndex(Node n)
		{
			int last = -1;
			foreach (string k in n.Keys)
			{
				if (!KeyOrder.IsIndex(k, out int i) || i < 0)
					return -1;
				last = Math.Max(last, i);
			}
			return n.Count * 2 > last + 1 ? last : -1;
		}

		/// <summary>What SetValueAsync accepts: null, bool, string, numbers, dictionaries and lists of those.</summary>
		internal static object FromObject(object v)
		{
			switch (v)
			{
				case null: return null;
				case bool _: case string _: return v;
				case float _: case double _: case decimal _: return Number(Convert.ToDouble(v, CultureInfo.InvariantCulture));
				case IConvertible c when c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Int64: return Convert.ToInt64(v, CultureInfo.InvariantCulture);
				case System.Collections.IDictionary d:
					var n = new Node(KeyOrder.inst);
					foreach (System.Collections.DictionaryEntry e in d)
						if (FromObject(e.Value) is object child) n[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = child;
					return n.Count == 0 ? null : n;
				case System.Collections.IList l:
					var a = new Node(KeyOrder.inst);
					for (int i = 0; i < l.Count; i++)
						if (FromObject(l[i]) is object child) a[i.ToString(CultureInfo.InvariantCulture)] = child;
					return a.Count == 0 ? null : a;
				default: throw new ArgumentException("Firebase cannot store a " + v.GetType().Name);
			}
		}

		static object Number(double d) { return d == Math.Floor(d) && Math.Abs(d) < 9e18 ? (object)(long)d : d; }

		internal static object Parse(string json)
		{
			using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
				return FromJson(doc.RootElement);
		}

		static object FromJson(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
				case JsonValueKind.Array:
					var n = new Node(KeyOrder.inst);
					int i = 0;
					if (e.ValueKind == JsonValueKind.Object)
						foreach (JsonProperty p in e.EnumerateObject()) { if (FromJson(p.Value) is object c) n[p.Name] = c; }
					else
						foreach (JsonElement item in e.EnumerateArray()) { if (FromJson(item) is object c) n[i.ToString(CultureInfo.InvariantCulture)] = c; i++; }
					return n.Count == 0 ? null : n;
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : Number(e.GetDouble());
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		internal static string ToJson(object node)
		{
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w, ToValue(node));
			return System.Text.Encoding.UTF8.GetString(ms.ToArray());
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			switch (v)
			{
				case null: w.WriteNullValue(); break;
				case bool b: w.WriteBooleanValue(b); break;
				case long l: w.WriteNumberValue(l); break;
				case double d: w.WriteNumberValue(d); break;
				case string s: w.WriteStringValue(s); break;
				case List<object> list: w.WriteStartArray(); foreach (object o in list) Write(w, o); w.WriteEndArray(); break;
				case Dictionary<string, object> dict: w.WriteStartObject(); foreach (var c in dict) { w.WritePropertyName(c.Key); Write(w, c.Value); } w.WriteEndObject(); break;
			}
		}
	}

	/// <summary>Firebase's key order: keys that are 32-bit integers first, by value, then the rest as strings.</summary>
	internal sealed class KeyOrder : IComparer<string>
	{
		public static readonly KeyOrder inst = new KeyOrder();

		public static bool IsIndex(string k, out int i)
		{
			return int.TryParse(k, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i) && i.ToString(CultureInfo.InvariantCulture) == k;
		}

		public int Compare(string a, string b)
		{
			bool ia = IsIndex(a, out int x), ib = IsIndex(b, out int y);
			if (ia && ib) return x.CompareTo(y);
			if (ia != ib) return ia ? -1 : 1;
			return string.CompareOrdinal(a, b);
		}
	}
}
