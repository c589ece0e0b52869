// Stand-in for Unity's serializer and JsonUtility: which fields it keeps, how Instantiate copies them, and JSON with Unity's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
	static class Serializer {
		static readonly Assembly _engine = typeof(Serializer).Assembly;
		static Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity serializes: public or [SerializeField], not static, const, readonly or [NonSerialized]; base class first.</summary>
		internal static FieldInfo[] Fields(Type t) {
			if(_fields.TryGetValue(t, out FieldInfo[] f)) return f;
			var list = new List<FieldInfo>();
			for(Type k = t; k != null && k != typeof(object) && k != typeof(Object); k = k.BaseType)
				list.InsertRange(0, k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => !x.IsInitOnly && !x.IsNotSerialized && (x.IsPublic || x.IsDefined(typeof(SerializeField), true)) && Serializable(x.FieldType)));
			return _fields[t] = list.ToArray();
		}
		static bool Serializable(Type t) {
			if(t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if(t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			// A list of lists or an array of lists passes this recursive check, while Unity does
			// not serialize nested collections.
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if(t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsValueType ? t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false) : t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool IsPlainClass(Type t) { return !t.IsValueType && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !(t.IsGenericType); }

		/// <summary>What Unity does to a new component: null strings, lists, arrays and [Serializable] classes become empty ones.</summary>
		internal static void InitFields(object o) { InitFields(o, 0); }
		static void InitFields(object o, int depth) {
			if(depth > 7) return;
			foreach(FieldInfo f in Fields(o.GetType())) {
				Type t = f.FieldType;
				if(f.GetValue(o) != null || t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
				object v = NewEmpty(t);
				if(v == null) continue;
				if(IsPlainClass(t)) InitFields(v, depth + 1);
				f.SetValue(o, v);
			}
		}
		static object NewEmpty(Type t) {
			if(t == typeof(string)) return "";
			if(t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			return Create(t);
		}
		/// <summary>A new instance through its parameterless constructor, or with no constructor run where it has none, as Unity's serializer makes them.</summary>
		internal static object Create(Type t) {
			if(t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>Instantiate's copy: serialized fields (every field of the engine's own components) deep-copied, references inside the copied hierarchy pointed at the copies.</summary>
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			for(Type k = src.GetType(); k != null && k != typeof(Component) && k != typeof(Object) && k != typeof(object); k = k.BaseType) {
				bool engineType = k.Assembly == _engine;
				foreach(FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(f.IsInitOnly) continue;
					if(engineType ? (k == typeof(Transform) && (f.Name == "_parent" || f.Name == "_children")) || k == typeof(Behaviour) || k == typeof(MonoBehaviour)
						: !Fields(src.GetType()).Contains(f)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map));
				}
			}
		}
		internal static object Copy(object v, Dictionary<object, object> map) {
			if(v == null) return null;
			Type t = v.GetType();
			if(t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if(v is Object uo) return map.TryGetValue(uo, out object m) ? m : v;
			if(v is Array a) {
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for(int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
				return na;
			}
			if(v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var nl = (IList)Activator.CreateInstance(t);
				foreach(object e in l) nl.Add(Copy(e, map));
				return nl;
			}
			if(t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate)) {
				// Through the map, references to one [Serializable] object stay shared in the
				// copy, while Unity's serializer without SerializeReference gives each reference
				// its own copy.
				if(map.TryGetValue(v, out object done)) return done;
				object n = Create(t);
				map[v] = n;
				CopyFields(v, n, map);
				if(v is Events.UnityEventBase ev) ((Events.UnityEventBase)n).CopyPersistent(ev, map);
				return n;
			}
			return v;
		}
		/// <summary>Instantiate of an asset that is not a GameObject (a material, a ScriptableObject).</summary>
		internal static Object CopyAsset(Object o) {
			var n = (Object)Activator.CreateInstance(o.GetType(), true);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [o] = n };
			for(Type k = o.GetType(); k != null && k != typeof(Object); k = k.BaseType)
				foreach(FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if(!f.IsInitOnly) f.SetValue(n, Copy(f.GetValue(o), map));
			n.name = o.name + "(Clone)";
			return n;
		}

		// --- JSON, as JsonUtility writes and reads it ---

		internal static void WriteJson(StringBuilder sb, object o, bool pretty, int indent) {
			sb.Append('{');
			bool first = true;
			foreach(FieldInfo f in Fields(o.GetType())) {
				object v = f.GetValue(o);
				// Fields holding a UnityEngine.Object are left out entirely, whereas Unity's
				// JsonUtility writes such references as an instanceID.
				if(typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				if(!first) sb.Append(',');
				first = false;
				if(pretty) sb.Append('\n').Append(' ', (indent + 1) * 4);
				sb.Append(JsonSerializer.Serialize(f.Name)).Append(pretty ? ": " : ":");
				WriteValue(sb, v, f.FieldType, pretty, indent + 1);
			}
			if(pretty && !first) sb.Append('\n').Append(' ', indent * 4);
			sb.Append('}');
		}
		static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int indent) {
			if(t == typeof(string)) { sb.Append(JsonSerializer.Serialize((string)v ?? "")); return; }
			if(t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
			if(t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
			if(t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if(t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
			if(t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
			if(t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) {
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				sb.Append('[');
				bool first = true;
				if(v != null) foreach(object x in (IEnumerable)v) {
					if(!first) sb.Append(',');
					first = false;
					if(pretty) sb.Append('\n').Append(' ', (indent + 1) * 4);
					WriteValue(sb, x, e, pretty, indent + 1);
				}
				if(pretty && !first) sb.Append('\n').Append(' ', indent * 4);
				sb.Append(']');
				return;
			}
			WriteJson(sb, v ?? Create(t), pretty, indent);
		}

		internal static void ReadJson(JsonElement e, object o) {
			if(e.ValueKind != JsonValueKind.Object) return;
			foreach(FieldInfo f in Fields(o.GetType())) {
				if(typeof(Object).IsAssignableFrom(f.FieldType) || !e.TryGetProperty(f.Name, out JsonElement p)) continue;
				f.SetValue(o, ReadValue(p, f.FieldType, f.GetValue(o)));
			}
		}
		static object ReadValue(JsonElement p, Type t, object current) {
			try {
				if(t == typeof(string)) return p.ValueKind == JsonValueKind.String ? p.GetString() : current;
				if(t == typeof(bool)) return p.ValueKind == JsonValueKind.True || (p.ValueKind == JsonValueKind.Number && p.GetDouble() != 0);
				if(t.IsEnum) return Enum.ToObject(t, p.ValueKind == JsonValueKind.Number ? (long)p.GetDouble() : Convert.ToInt64(current));
				if(t.IsPrimitive) return p.ValueKind == JsonValueKind.Number ? Convert.ChangeType(p.GetDouble(), t, CultureInfo.InvariantCulture) : current;
				if(t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) {
					Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
					if(p.ValueKind == JsonValueKind.Array) foreach(JsonElement x in p.EnumerateArray()) list.Add(ReadValue(x, et, NewValue(et)));
					if(!t.IsArray) return list;
					Array a = Array.CreateInstance(et, list.Count);
					list.CopyTo(a, 0);
					return a;
				}
				object o = current ?? NewValue(t);
				ReadJson(p, o);
				return o;
			} catch(Exception) { return current; }
		}
		static object NewValue(Type t) { return t == typeof(string) ? "" : t.IsValueType || !typeof(Object).IsAssignableFrom(t) ? Create(t) : null; }
	}

	public static class JsonUtility {
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint) {
			if(obj == null) return "";
			var sb = new StringBuilder();
			Serializer.WriteJson(sb, obj, prettyPrint, 0);
			return sb.ToString();
		}
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type) {
			if(string.IsNullOrEmpty(json)) return null;
			// Any type is built here, MonoBehaviour and ScriptableObject too, where Unity's
			// FromJson throws an ArgumentException for them.
			object o = Serializer.Create(type);
			FromJsonOverwrite(json, o);
			return o;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite) {
			using(JsonDocument d = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip })) {
				object o = objectToOverwrite;
				Serializer.ReadJson(d.RootElement, o);
			}
		}
	}
}
