// The host's part of a scene file: making objects, and the blank placeholders that stand for unset references and missing art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example {
	static class Host {
		static readonly Assembly _engine = typeof(GameObject).Assembly;

		/// <summary>A scene object with the given components, under the parent when one is given.</summary>
		public static GameObject Make(string name, Transform parent, params Type[] components) {
			bool ui = components.Any(t => t.Namespace == "UnityEngine.UI" || t == typeof(RectTransform) || t == typeof(Canvas)) || parent is RectTransform;
			var go = new GameObject(name, ui ? new[] { typeof(RectTransform) } : new Type[0]);
			if(parent != null) go.transform.SetParent(parent, false);
			foreach(Type t in components) if(t != typeof(RectTransform)) go.AddComponent(t);
			return go;
		}
		public static T Add<T>(string name, Transform parent = null) where T : Component { return Make(name, parent, typeof(T)).GetComponent<T>(); }

		/// <summary>
		/// What a scene file holds where the code has a reference the example does not set: a blank object,
		/// image, text, sprite or clip, under the component's object. The game's own scripts are never made
		/// here; the scene sets those.
		/// </summary>
		/// <param name="leaveNull">Fields the code fills itself when it finds them empty: they stay null, as in the scene file.</param>
		public static void FillPlaceholders(GameObject root, params string[] leaveNull) {
			foreach(Component c in root.GetComponentsInChildren<Component>(true)) {
				if(c.GetType().Assembly == _engine) continue;
				FillObject(c, c.gameObject, 0, leaveNull);
			}
		}
		static void FillObject(object o, GameObject owner, int depth, string[] leaveNull) {
			if(depth > 3) return;
			for(Type k = o.GetType(); k != null && k.Assembly != _engine; k = k.BaseType) {
				foreach(FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || Array.IndexOf(leaveNull, f.Name) >= 0) continue;
					Type t = f.FieldType;
					object v = f.GetValue(o);
					if(typeof(UnityEngine.Object).IsAssignableFrom(t)) {
						if((UnityEngine.Object)v == null && Blankable(t)) f.SetValue(o, Blank(t, owner, f.Name));
					} else if(t.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType()) && Blankable(t.GetElementType())) {
						var a = (Array)v;
						if(a != null) for(int i = 0; i < a.Length; i++) if((UnityEngine.Object)a.GetValue(i) == null) a.SetValue(Blank(t.GetElementType(), owner, f.Name + i), i);
					} else if(v is IList list && t.IsGenericType && typeof(UnityEngine.Object).IsAssignableFrom(t.GetGenericArguments()[0]) && Blankable(t.GetGenericArguments()[0])) {
						for(int i = 0; i < list.Count; i++) if((UnityEngine.Object)list[i] == null) list[i] = Blank(t.GetGenericArguments()[0], owner, f.Name + i);
					} else if(v != null && !t.IsValueType && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && !(v is UnityEngine.Events.UnityEventBase)) {
						FillObject(v, owner, depth + 1, leaveNull);
					} else if(v is IList items && t.IsGenericType && t.GetGenericArguments()[0].IsDefined(typeof(SerializableAttribute), false) && !t.GetGenericArguments()[0].IsValueType) {
						foreach(object item in items) if(item != null) FillObject(item, owner, depth + 1, leaveNull);
					}
				}
			}
		}
		static bool Blankable(Type t) { return t.Assembly == _engine && t != typeof(UnityEngine.Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && !t.IsAbstract; }

		/// <summary>A blank object of the type: an empty child object, a child holding the component, or a blank asset.</summary>
		public static UnityEngine.Object Blank(Type t, GameObject owner, string name) {
			if(t == typeof(GameObject)) return Make(name, owner.transform);
			if(typeof(Transform).IsAssignableFrom(t)) return Make(name, owner.transform, t == typeof(RectTransform) ? new[] { typeof(RectTransform) } : new Type[0]).transform;
			if(typeof(Component).IsAssignableFrom(t)) return Make(name, owner.transform, t).GetComponent(t);
			if(t == typeof(Material)) return new Material((Shader)null) { name = name };
			var asset = (UnityEngine.Object)Activator.CreateInstance(t, true);
			asset.name = name;
			return asset;
		}
	}
}
