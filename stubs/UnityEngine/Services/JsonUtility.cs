// Stand-in for Unity's UnityEngine.JsonUtility.ToJson: the fields Unity serializes (public or [SerializeField],
// not static or [NonSerialized]), base class fields first; nested [Serializable] types and Unity's value types
// as objects, arrays and List<T> as arrays, enums as numbers, engine objects as {"instanceID":n}.
using System;
using System.Collections;
using System.Collections.Generic;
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
			if (obj == null) return "";
			var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) WriteFields(w, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void WriteFields(Utf8JsonWriter w, object obj)
		{
			var levels = new Stack<Type>();
			for (Type t = obj.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType) levels.Push(t);
			w.WriteStartObject();
			foreach (Type t in levels)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && Serializable(f.FieldType))
					{
						w.WritePropertyName(f.Name);
						WriteValue(w, f.GetValue(obj));
					}
			w.WriteEndObject();
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static void WriteValue(Utf8JsonWriter w, object v)
		{
			switch (v)
			{
				// A null field comes out as JSON null here, whereas Unity's serializer has no null
				// for strings, lists or nested serializable classes and writes an empty or default
				// value instead.
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case char c: w.WriteStringValue(c.ToString()); break;
				case float f: w.WriteNumberValue(f); break;
				case double d: w.WriteNumberValue(d); break;
				case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); break;
				case Object o: w.WriteStartObject(); w.WriteNumber("instanceID", o.GetInstanceID()); w.WriteEndObject(); break;
				case IList list:
					w.WriteStartArray();
					foreach (object item in list) WriteValue(w, item);
					w.WriteEndArray();
					break;
				default:
					if (v.GetType().IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(v));
					else WriteFields(w, v);
					break;
			}
		}
	}
}
