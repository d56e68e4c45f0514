// Stand-in for the Unity engine: JsonUtility over the engine's serialization rules.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// JSON over Unity's serialization rules: public or [SerializeField] instance fields (never
    /// properties), nested [Serializable] classes/structs, arrays and List&lt;T&gt;, enums as
    /// integers, and UnityEngine.Object references as {"instanceID":N} (or a Resources path on read).
    /// </summary>
    public static class JsonUtility
    {
        /// <summary>Unity stops expanding nested serializable classes at this depth.</summary>
        private const int MaxDepth = 10;

        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly char[] NumberMarks = { '.', 'E', 'e' };
        private static readonly Assembly EngineAssembly = typeof(JsonUtility).Assembly;
        private static readonly ConcurrentDictionary<(Type, bool), FieldInfo[]> FieldCache = new ConcurrentDictionary<(Type, bool), FieldInfo[]>();
        private static readonly JsonElement EmptyObject = JsonDocument.Parse("{}").RootElement;
        private static readonly JsonDocumentOptions ParseOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };

        /// <summary>Compact JSON of the object's serialized fields; "" for null, "{}" for non-objects.</summary>
        public static string ToJson(object obj) => ToJson(obj, false);

        /// <summary>JSON of the object's serialized fields, indented by 4 spaces when prettyPrint.</summary>
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            if (obj is Object && !(obj is MonoBehaviour || obj is ScriptableObject))
                throw new ArgumentException("JsonUtility.ToJson does not support engine types.");
            var type = obj.GetType();
            if (!IsComposite(type)) return "{}";
            var sb = new StringBuilder();
            WriteFields(sb, obj, type, prettyPrint, 0, 0);
            return sb.ToString();
        }

        /// <summary>Creates a T and fills it from the JSON; default(T) for an empty string.</summary>
        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        /// <summary>Creates an instance of type and fills it from the JSON; null for an empty string.</summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type.IsAbstract || typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (!IsComposite(type))
                throw new ArgumentException("Cannot deserialize JSON to type '" + type.Name + "'.");
            object target = CreateInstance(type);
            using (var doc = Parse(json)) ReadFields(doc.RootElement, target, type, 0);
            return target;
        }

        /// <summary>Fills the existing object from the JSON; fields missing from the JSON are left as they are.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (objectToOverwrite is Object && !(objectToOverwrite is MonoBehaviour || objectToOverwrite is ScriptableObject))
                throw new ArgumentException("Engine types cannot be overwritten from JSON outside of the Editor.");
            using (var doc = Parse(json)) ReadFields(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType(), 0);
        }

        // ---------------------------------------------------------------- type rules

        /// <summary>The serialized fields of a type, base class fields first; the engine object model's own
        /// fields (Behaviour's enabled flag, a Transform's placement) only when asked, as Instantiate copies them.</summary>
        internal static FieldInfo[] GetSerializedFields(Type type, bool includeEngineFields = false)
        {
            return FieldCache.GetOrAdd((type, includeEngineFields), key =>
            {
                var chain = new List<Type>();
                for (var c = key.Item1; c != null && c != typeof(object) && c != typeof(ValueType) && (key.Item2 || !IsEngineObjectModel(c)); c = c.BaseType)
                    chain.Insert(0, c);
                var fields = new List<FieldInfo>();
                foreach (var c in chain)
                {
                    foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (IsSupported(f.FieldType, false)) fields.Add(f);
                    }
                }
                return fields.ToArray();
            });
        }

        /// <summary>True for UnityEngine.Object and the engine's own types derived from it (their fields are engine internals).</summary>
        private static bool IsEngineObjectModel(Type t) => t.Assembly == EngineAssembly && IsUnityObject(t);

        private static bool IsUnityObject(Type t) => typeof(Object).IsAssignableFrom(t);

        /// <summary>The element type of an array or List&lt;T&gt;, otherwise null.</summary>
        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        /// <summary>A class or struct serialized as a nested JSON object.</summary>
        private static bool IsComposite(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsPointer || t == typeof(string) || t == typeof(object)) return false;
            if (t.IsInterface || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t)) return false;
            return ElementType(t) == null && !t.IsArray;
        }

        /// <summary>Whether a field of this type is serialized (nested arrays/lists are not).</summary>
        private static bool IsSupported(Type t, bool inCollection)
        {
            if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t == typeof(string) || t.IsEnum || IsUnityObject(t)) return true;
            var element = ElementType(t);
            if (element != null) return !inCollection && IsSupported(element, true);
            if (!IsComposite(t) || t.IsAbstract) return false;
            string ns = t.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal)) return false;
            // Plain engine structs (Vector3, Color, Rect...) are built-in serializable types in Unity.
            if (t.IsValueType && t.Assembly == EngineAssembly) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>Nested classes and structs (directly or as collection elements) count toward the depth limit.</summary>
        private static bool TooDeep(Type t, int depth)
        {
            if (depth < MaxDepth) return false;
            var element = ElementType(t) ?? t;
            return IsComposite(element) && !IsUnityObject(element);
        }

        private static object CreateInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // ---------------------------------------------------------------- writing

        private static void WriteFields(StringBuilder sb, object obj, Type type, bool pretty, int indent, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in GetSerializedFields(type))
            {
                if (TooDeep(f.FieldType, depth + 1)) continue;
                if (!first) sb.Append(',');
                first = false;
                NewLine(sb, pretty, indent + 1);
                WriteString(sb, f.Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, indent + 1, depth + 1);
            }
            if (!first) NewLine(sb, pretty, indent);
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int indent, int depth)
        {
            if (t == typeof(string)) WriteString(sb, (string)v ?? "");
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t == typeof(float)) WriteNumber(sb, ((float)v).ToString("R", Inv));
            else if (t == typeof(double)) WriteNumber(sb, ((double)v).ToString("R", Inv));
            else if (t == typeof(char)) sb.Append((int)(char)v);
            else if (t.IsEnum) sb.Append(((IFormattable)Convert.ChangeType(v, Enum.GetUnderlyingType(t), Inv)).ToString(null, Inv));
            else if (t.IsPrimitive) sb.Append(((IFormattable)v).ToString(null, Inv));
            else if (IsUnityObject(t))
            {
                var o = v as Object;
                sb.Append('{');
                NewLine(sb, pretty, indent + 1);
                sb.Append(pretty ? "\"instanceID\": " : "\"instanceID\":").Append(o == null ? 0 : o.GetInstanceID());
                NewLine(sb, pretty, indent);
                sb.Append('}');
            }
            else if (ElementType(t) is Type element)
            {
                var list = (IList)v;
                sb.Append('[');
                for (int i = 0; list != null && i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    NewLine(sb, pretty, indent + 1);
                    WriteValue(sb, list[i], element, pretty, indent + 1, depth);
                }
                if (list != null && list.Count > 0) NewLine(sb, pretty, indent);
                sb.Append(']');
            }
            else WriteFields(sb, v ?? CreateInstance(t), t, pretty, indent, depth); // null class → defaults, as Unity
        }

        /// <summary>Floats keep a ".0" when integral, as Unity writes them; NaN/Infinity become strings.</summary>
        private static void WriteNumber(StringBuilder sb, string s)
        {
            if (s == "NaN" || s.Contains("Infinity")) { WriteString(sb, s); return; }
            sb.Append(s);
            if (s.IndexOfAny(NumberMarks) < 0) sb.Append(".0");
        }

        /// <summary>A JSON string literal with the standard escapes.</summary>
        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                int escape = "\"\\\n\r\t\b\f".IndexOf(c);
                if (escape >= 0) sb.Append('\\').Append("\"\\nrtbf"[escape]);
                else if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4", Inv));
                else sb.Append(c);
            }
            sb.Append('"');
        }

        private static void NewLine(StringBuilder sb, bool pretty, int indent)
        {
            if (pretty) sb.Append('\n').Append(' ', indent * 4); // Unity indents by 4 spaces
        }

        // ---------------------------------------------------------------- reading

        private static JsonDocument Parse(string json)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, ParseOptions); }
            catch (JsonException ex) { throw new ArgumentException("JSON parse error: " + ex.Message, ex); }
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
            {
                doc.Dispose();
                throw new ArgumentException("JSON must represent an object type.");
            }
            return doc;
        }

        /// <summary>Sets each serialized field present in the JSON object; absent null class fields are created.</summary>
        private static void ReadFields(JsonElement json, object target, Type type, int depth)
        {
            foreach (var f in GetSerializedFields(type))
            {
                if (TooDeep(f.FieldType, depth + 1)) continue;
                object current = f.GetValue(target), value;
                if (json.TryGetProperty(f.Name, out var e))
                {
                    if (TryRead(e, f.FieldType, current, depth + 1, out value)) f.SetValue(target, value);
                }
                else if (current == null && IsComposite(f.FieldType) && !IsUnityObject(f.FieldType))
                {
                    value = CreateInstance(f.FieldType);
                    ReadFields(EmptyObject, value, f.FieldType, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        /// <summary>Converts a JSON value to the field type; false leaves the field unchanged (type mismatch).</summary>
        private static bool TryRead(JsonElement e, Type t, object current, int depth, out object value)
        {
            value = null;
            var kind = e.ValueKind;
            try
            {
                if (t == typeof(string))
                {
                    if (kind == JsonValueKind.Object || kind == JsonValueKind.Array) return false;
                    value = kind == JsonValueKind.String ? e.GetString() : kind == JsonValueKind.Null ? null : e.GetRawText();
                    return true;
                }
                if (t == typeof(bool))
                {
                    value = kind == JsonValueKind.True;
                    return kind == JsonValueKind.True || kind == JsonValueKind.False;
                }
                if (t == typeof(char) && kind == JsonValueKind.String)
                {
                    string s = e.GetString();
                    if (s.Length == 1) value = s[0];
                    return s.Length == 1;
                }
                if (t.IsEnum)
                {
                    if (kind == JsonValueKind.String) return Enum.TryParse(t, e.GetString(), true, out value);
                    if (kind != JsonValueKind.Number || !TryReadNumber(e, Enum.GetUnderlyingType(t), out value)) return false;
                    value = Enum.ToObject(t, value);
                    return true;
                }
                if (t.IsPrimitive) return TryReadNumber(e, t, out value);
                if (IsUnityObject(t))
                {
                    value = ReadReference(e, t);
                    return true;
                }
                if (ElementType(t) is Type element)
                {
                    var items = new List<object>();
                    if (kind == JsonValueKind.Array)
                        foreach (var item in e.EnumerateArray())
                            items.Add(TryRead(item, element, null, depth, out var v) ? v : Default(element, depth));
                    else if (kind != JsonValueKind.Null) return false;
                    IList result = t.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)CreateInstance(t);
                    for (int i = 0; i < items.Count; i++)
                        if (t.IsArray) result[i] = items[i]; else result.Add(items[i]);
                    value = result;
                    return true;
                }
                if (kind != JsonValueKind.Object && kind != JsonValueKind.Null) return false;
                value = current ?? CreateInstance(t);
                ReadFields(kind == JsonValueKind.Object ? e : EmptyObject, value, t, depth);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>A number (or numeric string) as the primitive type; fractions truncate into integer types.</summary>
        private static bool TryReadNumber(JsonElement e, Type t, out object value)
        {
            value = null;
            string text = e.ValueKind == JsonValueKind.Number ? e.GetRawText() : e.ValueKind == JsonValueKind.String ? e.GetString() : null;
            if (text == null || !double.TryParse(text, NumberStyles.Float, Inv, out double d)) return false;
            if (t == typeof(float)) value = (float)d;
            else if (t == typeof(double)) value = d;
            else if (long.TryParse(text, NumberStyles.Integer, Inv, out long l)) value = Convert.ChangeType(l, t, Inv);
            else if (ulong.TryParse(text, NumberStyles.Integer, Inv, out ulong u)) value = Convert.ChangeType(u, t, Inv);
            else if (double.IsNaN(d) || double.IsInfinity(d)) return false;
            else value = Convert.ChangeType(Math.Truncate(d), t, Inv);
            return true;
        }

        /// <summary>{"instanceID":N} → the live object with that id; a string → Resources.Load(path, type).</summary>
        private static object ReadReference(JsonElement e, Type t)
        {
            Object found = null;
            // Reading a string as a Resources path is particular to this stub; Unity's JsonUtility
            // takes object references only as instance IDs.
            if (e.ValueKind == JsonValueKind.String)
            {
                string path = e.GetString();
                if (!string.IsNullOrEmpty(path)) found = Resources.Load(path, t);
            }
            else if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("instanceID", out var id) && id.TryGetInt32(out int n) && n != 0)
            {
                found = Object.FindObjectFromInstanceID(n);
            }
            return found != null && t.IsInstanceOfType(found) ? found : null;
        }

        /// <summary>The value an unreadable collection element gets: nested objects with defaults, "" for strings.</summary>
        private static object Default(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (IsUnityObject(t)) return null;
            if (t.IsValueType) return Activator.CreateInstance(t);
            TryRead(EmptyObject, t, null, depth, out var value);
            return value;
        }
    }
}
