/*
 * Converts between JSON text and game objects by reflection. Reading takes two passes:
 * ParseMachine turns the text into a tree of JsonClass values, then DeserializeJsonClass walks
 * that tree against the target type, recursing into each field, item or entry. Writing takes one
 * pass: Write picks a form from the runtime type, and WriteObject and Quote emit objects and
 * strings. Both directions use Fields, cached per type in fieldCache, and ToPlain, so a type is
 * read with the same field set it is written with.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's JSON reader and writer for tables and records. It takes the fields Unity would
/// serialize (public or [SerializeField], not static, const, readonly or [NonSerialized]), any class
/// or struct, arrays, lists, dictionaries (keys written as text: enums by name, numbers as digits)
/// and the Obscured types as their plain values. Enums are written by name and read by name or
/// number. Keys missing from the text leave the field as the constructor made it.
/// </summary>
public static class JJson
{
    /// <summary>
    /// Every number is parsed and printed with this culture, so the text uses '.' as its decimal
    /// point whatever the device locale.
    /// </summary>
    private static readonly CultureInfo inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Filled by Fields: the first lookup for a type walks its class chain, and later lookups
    /// return the stored array.
    /// </summary>
    private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

    /// <summary>
    /// One parsed value: null, bool, string (numbers keep their text, so longs stay exact),
    /// List&lt;JsonClass&gt; for an array or Dictionary&lt;string, JsonClass&gt; for an object.
    /// </summary>
    public class JsonClass
    {
        public readonly object value;

        public JsonClass(object value)
        {
            this.value = value;
        }
    }

    public static class ParseMachine
    {
        /// <summary>
        /// Parses the whole text: after the root value only whitespace may remain, so "{} x" throws
        /// at index 3.
        /// </summary>
        public static JsonClass Parse(string json)
        {
            int i = 0;
            JsonClass root = Value(json, ref i);
            Skip(json, ref i);
            if (i < json.Length)
                throw Error(json, i);
            return root;
        }

        /// <summary>
        /// Chooses the form by the first non-blank character. Anything that does not start with {,
        /// [ or a quote is read as a bare word up to the next delimiter.
        /// </summary>
        private static JsonClass Value(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length)
                throw Error(s, i);

            if (s[i] == '{')
            {
                var members = new Dictionary<string, JsonClass>();
                i++;
                // Close consumes the empty form {}, so the do-while below runs only when at least
                // one member follows.
                if (!Close(s, ref i, '}'))
                {
                    do
                    {
                        Skip(s, ref i);
                        string key = Text(s, ref i);
                        Skip(s, ref i);
                        if (i >= s.Length || s[i++] != ':')
                            throw Error(s, i - 1);
                        // A repeated key keeps its last value, because the dictionary slot is
                        // overwritten.
                        members[key] = Value(s, ref i);
                    } while (Next(s, ref i, '}'));
                }
                return new JsonClass(members);
            }
            if (s[i] == '[')
            {
                var items = new List<JsonClass>();
                i++;
                if (!Close(s, ref i, ']'))
                {
                    // A trailing comma, as in [1,], is rejected: after the comma Value meets ']',
                    // reads an empty word, and TryParse fails.
                    do
                        items.Add(Value(s, ref i));
                    while (Next(s, ref i, ']'));
                }
                return new JsonClass(items);
            }
            if (s[i] == '"')
                return new JsonClass(Text(s, ref i));

            int start = i;
            while (i < s.Length && ",:]} \t\r\n".IndexOf(s[i]) < 0)
                i++;
            string word = s.Substring(start, i - start);
            if (word == "null")
                return new JsonClass(null);
            if (word == "true" || word == "false")
                return new JsonClass(word == "true");
            double number;
            // The double parse only validates the word. The text itself is kept, so a long such as
            // 9007199254740993 is not rounded through a double.
            if (!double.TryParse(word, NumberStyles.Float, inv, out number))
                throw Error(s, start);
            return new JsonClass(word);
        }

        /// <summary>
        /// Expects i at an opening quote and leaves it just past the closing one.
        /// </summary>
        private static string Text(string s, ref int i)
        {
            if (i >= s.Length || s[i] != '"')
                throw Error(s, i);
            var sb = new StringBuilder();
            for (i++; i < s.Length && s[i] != '"'; i++)
            {
                char c = s[i];
                if (c == '\\' && ++i < s.Length)
                {
                    c = s[i];
                    switch (c)
                    {
                        case 'b': c = '\b'; break;
                        case 'f': c = '\f'; break;
                        case 'n': c = '\n'; break;
                        case 'r': c = '\r'; break;
                        case 't': c = '\t'; break;
                        case 'u': c = (char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber); i += 4; break;
                    }
                }
                sb.Append(c);
            }
            // Reaching the end of the text without a closing quote throws.
            if (i++ >= s.Length)
                throw Error(s, i - 1);
            return sb.ToString();
        }

        private static void Skip(string s, ref int i)
        {
            // A byte order mark is skipped like whitespace, so text that begins with one still
            // parses.
            while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == '\uFEFF'))
                i++;
        }

        private static bool Close(string s, ref int i, char close)
        {
            Skip(s, ref i);
            if (i < s.Length && s[i] == close)
            {
                i++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// After a member or item: true at a comma, false at the closing bracket.
        /// </summary>
        private static bool Next(string s, ref int i, char close)
        {
            Skip(s, ref i);
            if (i < s.Length && (s[i] == ',' || s[i] == close))
                return s[i++] == ',';
            throw Error(s, i);
        }

        /// <summary>
        /// For "[1 2]", Next stops at index 3, and the message is "JJson: unexpected '2' at 3".
        /// </summary>
        private static FormatException Error(string s, int i)
        {
            return new FormatException("JJson: unexpected " + (i < s.Length ? "'" + s[i] + "'" : "end") + " at " + i);
        }
    }

    public static T FromJson<T>(string json)
    {
        return (T)DeserializeJsonClass(ParseMachine.Parse(json), typeof(T));
    }

    /// <summary>
    /// Maps a parsed value onto type, recursing for each item, entry or field. The order of the
    /// checks matters: scalars first, then Obscured types, arrays, lists, dictionaries, and finally
    /// plain classes or structs.
    /// </summary>
    public static object DeserializeJsonClass(JsonClass json, Type type)
    {
        object v = json.value;
        // A JSON null gives a default instance for value types, so null read into an int gives 0.
        if (v == null)
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type == typeof(string))
            return v is bool ? ((bool)v ? "true" : "false") : v as string;
        if (type.IsEnum)
            return Enum.Parse(type, (string)v, true);
        if (type == typeof(bool))
            return v is bool ? v : bool.Parse((string)v);
        if (type == typeof(double))
            return double.Parse((string)v, NumberStyles.Float, inv);
        if (type == typeof(float))
            return float.Parse((string)v, NumberStyles.Float, inv);
        if (type.IsPrimitive || type == typeof(decimal))
            return Convert.ChangeType(decimal.Parse((string)v, NumberStyles.Float, inv), type, inv);

        MethodInfo toPlain = ToPlain(type);
        if (toPlain != null)
        {
            object plain = DeserializeJsonClass(json, toPlain.ReturnType);
            // Reads the plain value first, then turns it back into the Obscured type with that
            // type's implicit operator from the plain type.
            return Implicit(type, toPlain.ReturnType, type).Invoke(null, new[] { plain });
        }

        if (type.IsArray)
        {
            // The cast throws InvalidCastException when the text holds an object or a scalar where
            // an array is expected.
            var items = (List<JsonClass>)v;
            Array array = Array.CreateInstance(type.GetElementType(), items.Count);
            for (int i = 0; i < items.Count; i++)
                array.SetValue(DeserializeJsonClass(items[i], type.GetElementType()), i);
            return array;
        }

        object obj = New(type);
        // The generic arguments give the element type of a List and the key and value types of a
        // Dictionary.
        Type[] args = type.IsGenericType ? type.GetGenericArguments() : null;
        if (obj is IList)
        {
            foreach (JsonClass item in (List<JsonClass>)v)
                ((IList)obj).Add(DeserializeJsonClass(item, args[0]));
            return obj;
        }

        var members = (Dictionary<string, JsonClass>)v;
        if (obj is IDictionary)
        {
            foreach (var member in members)
            {
                // JSON keys are always text. Each key is converted like any string value, so an
                // enum key is read by name and an int key from its digits.
                object key = DeserializeJsonClass(new JsonClass(member.Key), args[0]);
                ((IDictionary)obj)[key] = DeserializeJsonClass(member.Value, args[1]);
            }
            return obj;
        }

        foreach (FieldInfo field in Fields(type))
        {
            JsonClass member;
            // Fields missing from the text keep the value New gave them, and keys with no matching
            // field are ignored.
            if (members.TryGetValue(field.Name, out member))
                field.SetValue(obj, DeserializeJsonClass(member, field.FieldType));
        }
        return obj;
    }

    /// <summary>
    /// pretty puts each member and item on its own line, indented by tabs.
    /// </summary>
    public static string ToJson(object obj, bool pretty = false)
    {
        var sb = new StringBuilder();
        // In pretty mode the indent string starts as a bare line break, and each nesting level
        // appends one tab.
        Write(sb, obj, pretty ? "\n" : null);
        return sb.ToString();
    }

    /// <summary>
    /// newLine is null for compact text, else the line break plus the current indent.
    /// </summary>
    private static void Write(StringBuilder sb, object v, string newLine)
    {
        // ToPlain is looked up here but used only after all the scalar branches fail.
        MethodInfo toPlain = v == null ? null : ToPlain(v.GetType());
        if (v == null)
            sb.Append("null");
        else if (v is string || v is Enum)
            Quote(sb, v.ToString());
        else if (v is bool)
            sb.Append((bool)v ? "true" : "false");
        else if (v is double || v is float)
        {
            // The R format writes a float or double with enough digits to read back the same
            // value.
            string number = ((IFormattable)v).ToString("R", inv);
            // NaN and infinities are quoted, because JSON numbers cannot hold them.
            if (double.IsFinite(Convert.ToDouble(v)))
                sb.Append(number);
            else
                Quote(sb, number);
        }
        else if (v.GetType().IsPrimitive || v is decimal)
            sb.Append(Convert.ToString(v, inv));
        else if (toPlain != null)
            Write(sb, toPlain.Invoke(null, new[] { v }), newLine);
        else if (v is IDictionary)
        {
            var entries = new List<KeyValuePair<string, object>>();
            foreach (DictionaryEntry entry in (IDictionary)v)
                entries.Add(new KeyValuePair<string, object>(Convert.ToString(entry.Key, inv), entry.Value));
            WriteObject(sb, entries, newLine);
        }
        else if (v is IList)
        {
            string inner = newLine == null ? null : newLine + "\t";
            sb.Append('[');
            int i = 0;
            foreach (object item in (IList)v)
            {
                sb.Append(i++ > 0 ? "," : "").Append(inner);
                Write(sb, item, inner);
            }
            // The closing line break is added only for a non-empty list, so an empty list stays
            // [], while pretty [1,2] puts each item on its own tab-indented line and the bracket
            // on a line of its own.
            sb.Append(i > 0 ? newLine : null).Append(']');
        }
        else
        {
            var entries = new List<KeyValuePair<string, object>>();
            foreach (FieldInfo field in Fields(v.GetType()))
                entries.Add(new KeyValuePair<string, object>(field.Name, field.GetValue(v)));
            WriteObject(sb, entries, newLine);
        }
    }

    private static void WriteObject(StringBuilder sb, List<KeyValuePair<string, object>> entries, string newLine)
    {
        string inner = newLine == null ? null : newLine + "\t";
        sb.Append('{');
        for (int i = 0; i < entries.Count; i++)
        {
            sb.Append(i > 0 ? "," : "").Append(inner);
            Quote(sb, entries[i].Key);
            // Pretty mode puts a space after each colon.
            sb.Append(newLine == null ? ":" : ": ");
            Write(sb, entries[i].Value, inner);
        }
        sb.Append(entries.Count > 0 ? newLine : null).Append('}');
    }

    private static void Quote(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            if (c == '"' || c == '\\')
                sb.Append('\\').Append(c);
            else if (c == '\n')
                sb.Append("\\n");
            else if (c < ' ')
                sb.Append("\\u").Append(((int)c).ToString("x4"));
            else
                sb.Append(c);
        }
        sb.Append('"');
    }

    /// <summary>
    /// The fields Unity would serialize, base class fields first.
    /// </summary>
    private static FieldInfo[] Fields(Type type)
    {
        FieldInfo[] fields;
        if (fieldCache.TryGetValue(type, out fields))
            return fields;

        var list = new List<FieldInfo>();
        // Walks from the type up its base classes, stopping before object.
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            var own = new List<FieldInfo>();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only instance fields are taken: the binding flags leave out static and const
                // fields, and IsInitOnly leaves out readonly ones.
                if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    own.Add(f);
            }
            // Each base class's fields are put in front of those already collected, so base fields
            // come first in the written text.
            list.InsertRange(0, own);
        }
        return fieldCache[type] = list.ToArray();
    }

    /// <summary>
    /// The Obscured types (anti-cheat) are read and written as the plain value they convert to.
    /// </summary>
    private static MethodInfo ToPlain(Type type)
    {
        // Types outside this namespace never take this path, even if they define implicit
        // operators.
        if (type.Namespace != "CodeStage.AntiCheat.ObscuredTypes")
            return null;
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
            // The first implicit operator from the type to a primitive or string is used, and its
            // return type is the plain form that is written and read.
            if (m.Name == "op_Implicit" && m.GetParameters()[0].ParameterType == type && (m.ReturnType.IsPrimitive || m.ReturnType == typeof(string)))
                return m;
        }
        return null;
    }

    private static MethodInfo Implicit(Type owner, Type from, Type to)
    {
        foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
            if (m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType == from)
                return m;
        }
        // Reading an Obscured type throws when it has no conversion back from its plain type.
        throw new MissingMethodException(owner.Name, "op_Implicit");
    }

    /// <summary>
    /// Runs the parameterless constructor where there is one, so field initializers apply.
    /// </summary>
    private static object New(Type type)
    {
        if (type.IsValueType)
            return Activator.CreateInstance(type);
        ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        // Without a parameterless constructor the object is made without running any constructor,
        // so its field initializers do not apply, and keys missing from the text leave zeros and
        // nulls.
        return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
    }
}
