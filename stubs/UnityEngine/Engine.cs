// Stand-in for Unity's player loop: object registry, lifecycle messages, coroutines, Invoke, Destroy, Instantiate and scene loads on a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// The host's handle on the stand-in engine. The host (example/ or a test) registers a scene builder,
	/// sets input, and steps frames; everything else is driven by the game's own scripts.
	/// </summary>
	public static class Engine {
		public const float FrameTime = 1f / 60f;
		static List<GameObject> _all = new List<GameObject>();
		static List<GameObject> _created;
		static List<Coroutine> _coroutines = new List<Coroutine>();
		static List<(MonoBehaviour owner, string method, float due, float repeat)> _invokes = new List<(MonoBehaviour, string, float, float)>();
		static List<(Object obj, float due)> _timedDestroys = new List<(Object, float)>();
		static List<Object> _frameDestroys = new List<Object>();
		static string _pendingScene;
		static float _fixedAccumulator;

		/// <summary>Builds the named scene's objects; returns false when the host knows no such scene.</summary>
		public static Func<string, bool> SceneBuilder;
		/// <summary>Runs once a frame before Update, for the host's input (mouse messages).</summary>
		public static Action BeforeUpdate;
		/// <summary>
		/// The editor's edit mode: only scripts marked [ExecuteInEditMode] get their lifecycle messages
		/// (Awake, OnEnable, Start, Update ...); methods called on the others still run.
		/// </summary>
		public static bool EditMode;
		static bool Runs(MonoBehaviour mb) { return !EditMode || mb.GetType().IsDefined(typeof(ExecuteInEditMode), true); }
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		public static int FrameCount { get; private set; }

		/// <summary>Forgets every object and timer: a fresh engine (tests call it between runs).</summary>
		public static void Reset() {
			// What the last run made is gone: Unity's null rules apply to every reference still held.
			foreach(GameObject go in _all) { go._destroyed = true; foreach(Component c in go._components) c._destroyed = true; }
			_all.Clear(); _coroutines.Clear(); _invokes.Clear(); _timedDestroys.Clear(); _frameDestroys.Clear();
			_pendingScene = null; _created = null; _fixedAccumulator = 0; FrameCount = 0; QuitRequested = false; EditMode = false;
			Time.Reset();
			AudioListener.volume = 1;
			Physics2D.Reset();
			Input.Reset();
			RemoteSettings.Reset();
			SceneManagement.SceneManager.Reset();
		}

		internal static void Register(GameObject go) { _all.Add(go); if(_created != null) _created.Add(go); }
		internal static bool IsLive(GameObject go) { return !go._destroyed && !go.transform.root.gameObject._asset; }
		public static IEnumerable<GameObject> AllObjects() { return _all.Where(IsLive).ToArray(); }

		/// <summary>Builds objects without waking them; on leaving, the objects made inside are woken as a loaded scene's are.</summary>
		public static void Build(Action build) {
			bool outer = _created == null;
			if(outer) _created = new List<GameObject>();
			try { build(); }
			finally {
				if(outer) {
					var made = _created; _created = null;
					Wake(made);
				}
			}
		}
		/// <summary>Awake and OnEnable for what was made while nothing woke, as a loaded scene wakes.</summary>
		static void Wake(List<GameObject> made) {
			foreach(GameObject go in made) if(IsLive(go) && go.activeInHierarchy) foreach(Component c in go._components.ToArray()) Awaken(c);
		}
		/// <summary>Makes an object a prefab: an asset outside the scene that Instantiate copies.</summary>
		public static T MarkAsset<T>(T go) where T : Object { GameObject g = go as GameObject ?? (go as Component).gameObject; g._asset = true; return go; }

		// --- lifecycle ---

		internal static void Awaken(Component c) {
			if(_created != null || !(c is MonoBehaviour mb) || mb._awoken || c._destroyed || !IsLive(c.gameObject) || !c.gameObject.activeInHierarchy || !Runs(mb)) return;
			mb._awoken = true;
			Call(mb, "Awake", null, false);
			if(mb._enabled && !mb._destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null, false);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive) {
			if(_created != null || !IsLive(go)) return;
			foreach(Component c in go._components.ToArray()) {
				if(!(c is MonoBehaviour mb) || c._destroyed) continue;
				if(nowActive) {
					if(!mb._awoken) Awaken(mb);
					else if(mb._enabled) Call(mb, "OnEnable", null, false);
				} else if(mb._awoken && mb._enabled) {
					StopCoroutinesOf(mb);
					Call(mb, "OnDisable", null, false);
				}
			}
			foreach(Transform ch in go.transform._children.ToArray()) if(ch.gameObject._activeSelf) ActiveChanged(ch.gameObject, nowActive);
		}

		internal static void ScheduleDestroy(Object obj, float t) {
			if(t > 0) _timedDestroys.Add((obj, Time.time + t));
			else if(!_frameDestroys.Contains(obj)) _frameDestroys.Add(obj);
		}

		internal static void DestroyNow(Object obj) {
			if(obj._destroyed) return;
			if(obj is GameObject root) {
				// Every script of the hierarchy hears OnDisable, then OnDestroy, while all its components still exist.
				var tree = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).Where(g => !g._destroyed).ToList();
				var scripts = tree.SelectMany(g => g._components.OfType<MonoBehaviour>()).Where(m => m._awoken && !m._destroyed).ToList();
				foreach(MonoBehaviour mb in scripts) if(mb._enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null, false);
				foreach(MonoBehaviour mb in scripts) Call(mb, "OnDestroy", null, false);
				foreach(GameObject go in tree) {
					foreach(Component c in go._components) {
						c._destroyed = true;
						if(c is MonoBehaviour m) { StopCoroutinesOf(m); CancelInvoke(m, null); }
					}
					go._destroyed = true;
					_all.Remove(go);
				}
				if(root.transform._parent != null) root.transform._parent._children.Remove(root.transform);
			} else if(obj is Component c) {
				// Unity refuses to destroy a Transform and logs an error instead; this stub
				// destroys the Transform's whole GameObject, children included.
				if(c is Transform) { DestroyNow(c.gameObject); return; }
				if(c is MonoBehaviour mb && mb._awoken) {
					if(mb._enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable", null, false);
					Call(mb, "OnDestroy", null, false);
				}
				if(c is MonoBehaviour m2) { StopCoroutinesOf(m2); CancelInvoke(m2, null); }
				c._destroyed = true;
				c.gameObject._components.Remove(c);
			} else obj._destroyed = true;
		}

		// --- messages ---

		static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		public static MethodInfo FindMethod(Type t, string name) {
			if(_methods.TryGetValue((t, name), out MethodInfo m)) return m;
			for(Type k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			_methods[(t, name)] = m;
			return m;
		}

		/// <summary>Calls a message method by name, as Unity does; an exception is logged and the loop goes on. False when no such method.</summary>
		public static bool Call(object target, string method, object arg, bool withArg) {
			MethodInfo m = FindMethod(target.GetType(), method);
			if(m == null) return false;
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { withArg || arg != null ? ConvertArg(arg, ps[0].ParameterType) : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
			try {
				object r = m.Invoke(target, args);
				if(r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
			} catch(TargetInvocationException ex) {
				Debug.LogException(ex.InnerException);
			}
			return true;
		}
		internal static object ConvertArg(object arg, Type t) {
			if(arg == null || t.IsInstanceOfType(arg)) return arg;
			if(t.IsPrimitive || t.IsEnum) return t.IsEnum ? Enum.ToObject(t, arg) : Convert.ChangeType(arg, t);
			return arg;
		}

		// --- coroutines ---

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { _owner = owner, _root = routine };
			co._stack.Push(routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}
		internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> which) {
			foreach(Coroutine c in _coroutines.Where(c => c._owner == (object)owner && which(c)).ToArray()) Finish(c);
		}
		internal static void StopCoroutinesOf(MonoBehaviour owner) { StopCoroutine(owner, c => true); }
		static void Finish(Coroutine co) { co._done = true; _coroutines.Remove(co); }

		static void Advance(Coroutine co) {
			while(!co._done) {
				IEnumerator top = co._stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch(Exception ex) { Debug.LogException(ex); Finish(co); return; }
				if(co._done) return;
				if(!more) {
					co._stack.Pop();
					if(co._stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co._wait = y;
				co._until = 0;
				if(y is IEnumerator nested) { co._stack.Push(nested); continue; }
				if(y is WaitForSeconds w) co._until = Time.time + w.m_Seconds;
				return;
			}
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready) {
			foreach(Coroutine co in _coroutines.ToArray()) {
				if(co._done) continue;
				if(co._owner == null || !co._owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				if(ready(co)) Advance(co);
			}
		}
		static bool ReadyInUpdate(Coroutine co) {
			switch(co._wait) {
				case null: return true;
				case WaitForSeconds _: return Time.time >= co._until;
				case WaitForEndOfFrame _: return false;
				case WaitForFixedUpdate _: return false;
				case Coroutine other: return other._done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		// --- Invoke ---

		internal static void AddInvoke(MonoBehaviour mb, string method, float t, float repeat) { _invokes.Add((mb, method, Time.time + t, repeat)); }
		internal static void CancelInvoke(MonoBehaviour mb, string method) { _invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour mb, string method) { return _invokes.Any(i => i.owner == (object)mb && (method == null || i.method == method)); }
		static void RunInvokes() {
			foreach(var inv in _invokes.ToArray()) {
				if(!_invokes.Contains(inv)) continue;
				if(inv.owner == null) { _invokes.Remove(inv); continue; }
				if(Time.time < inv.due) continue;
				_invokes.Remove(inv);
				if(inv.repeat > 0) _invokes.Add((inv.owner, inv.method, inv.due + inv.repeat, inv.repeat));
				Call(inv.owner, inv.method, null, false);
			}
		}

		// --- Instantiate ---

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation) {
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if(src == null) return Serializer.CopyAsset(original);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = null;
			var made = new List<GameObject>();
			var saved = _created;
			_created = made;
			try {
				copy = CloneTree(src, map);
				foreach(var pair in map.ToArray()) if(pair.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, pair.Value, map);
				copy._asset = false;
				copy.name = src.name + "(Clone)";
				Transform t = copy.transform;
				if(parent != null) t.SetParent(parent, worldStays || position.HasValue);
				if(position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
				else if(parent != null && !worldStays) { t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale; }
			} finally { _created = saved; }
			if(saved != null) saved.AddRange(made);
			else Wake(made);
			return original is GameObject ? (Object)copy : (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map) {
			var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.tag = src.tag; go.layer = src.layer; go._activeSelf = src._activeSelf;
			map[src] = go; map[src.transform] = go.transform;
			Serializer.CopyFields(src.transform, go.transform, map);
			foreach(Component c in src._components) {
				if(c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc._gameObject = go;
				if(c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
				go._components.Add(nc);
				map[c] = nc;
			}
			foreach(Transform ch in src.transform._children) {
				GameObject cc = CloneTree(ch.gameObject, map);
				cc.transform._parent = go.transform;
				go.transform._children.Add(cc.transform);
			}
			return go;
		}

		// --- the frame ---

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Step() {
			FrameCount++;
			Time.Advance(FrameTime);
			foreach(var d in _timedDestroys.Where(d => Time.time >= d.due).ToArray()) { _timedDestroys.Remove(d); DestroyNow(d.obj); }

			RunStarts();
			_fixedAccumulator += Time.deltaTime;
			// Nothing caps the catch-up here: with a high timeScale the loop runs as many fixed
			// steps as the accumulator holds, while Unity limits how much time one frame may add
			// through Time.maximumDeltaTime.
			while(_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0) {
				_fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedTimeStep = true;
				// During these FixedUpdate calls Time.deltaTime keeps the frame's scaled delta,
				// while Unity returns Time.fixedDeltaTime when it is read inside FixedUpdate.
				ForEachBehaviour(mb => Call(mb, "FixedUpdate", null, false));
				Physics2D.Simulate(Time.fixedDeltaTime);
				ResumeCoroutines(c => c._wait is WaitForFixedUpdate);
				Time.inFixedTimeStep = false;
			}
			BeforeUpdate?.Invoke();
			Input.SendMouseMessages();
			RemoteSettings.Poll();
			RunStarts();
			ForEachBehaviour(mb => Call(mb, "Update", null, false));
			ResumeCoroutines(ReadyInUpdate);
			RunInvokes();
			ForEachBehaviour(mb => Call(mb, "LateUpdate", null, false));
			ResumeCoroutines(c => c._wait is WaitForEndOfFrame);
			foreach(Object o in _frameDestroys.ToArray()) DestroyNow(o);
			_frameDestroys.Clear();
			Input.EndFrame();
			if(_pendingScene != null) { string s = _pendingScene; _pendingScene = null; LoadSceneNow(s); }
		}

		/// <summary>Runs frames for the given simulated seconds (unscaled).</summary>
		public static void Run(float seconds) {
			int frames = Mathf.RoundToInt(seconds / FrameTime);
			for(int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		static void RunStarts() {
			ForEachBehaviour(mb => { if(!mb._started) { mb._started = true; Call(mb, "Start", null, false); } });
		}
		static void ForEachBehaviour(Action<MonoBehaviour> act) {
			foreach(GameObject go in AllObjects()) {
				if(!go.activeInHierarchy) continue;
				foreach(Component c in go._components.ToArray())
					if(c is MonoBehaviour mb && mb._awoken && mb._enabled && !mb._destroyed && go.activeInHierarchy && Runs(mb)) act(mb);
			}
		}

		// --- scenes ---

		internal static void RequestScene(string name) { _pendingScene = name; }
		/// <summary>Loads a scene at once: what is not kept goes, the host builds the scene, then it wakes.</summary>
		public static void LoadSceneNow(string name) {
			foreach(GameObject go in AllObjects().Where(g => g.transform.parent == null && !g._kept)) DestroyNow(go);
			var prev = SceneManagement.SceneManager.GetActiveScene();
			var scene = SceneManagement.SceneManager.SetActive(name);
			bool known = true;
			Build(() => { known = SceneBuilder != null && SceneBuilder(name); });
			if(!known) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			SceneManagement.SceneManager.RaiseLoaded(prev, scene);
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour _owner;
		internal IEnumerator _root;
		internal string _methodName;
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal float _until;
		internal bool _done;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction {
		public float waitTime;
		float _until = -1;
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting { get { if(_until < 0) _until = Time.realtimeSinceStartup + waitTime; return Time.realtimeSinceStartup < _until; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction {
		Func<bool> _p; public WaitUntil(Func<bool> predicate) { _p = predicate; }
		public override bool keepWaiting { get { return !_p(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction {
		Func<bool> _p; public WaitWhile(Func<bool> predicate) { _p = predicate; }
		public override bool keepWaiting { get { return _p(); } }
	}
	public class AsyncOperation : YieldInstruction {
		internal bool _done;
		public bool isDone { get { return _done; } }
		/// <summary>
		/// progress is 0.9 until the operation is done and 1 after, with no values in between,
		/// while Unity reports loading progress that rises from 0.
		/// </summary>
		public float progress { get { return _done ? 1 : 0.9f; } }
		public bool allowSceneActivation = true;
		public int priority;
	}

	public static class Time {
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static int frameCount { get { return Engine.FrameCount; } }
		public static bool inFixedTimeStep { get; internal set; }
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0; timeScale = 1; }
		internal static void Advance(float dt) {
			// realtimeSinceStartup moves only with simulated frames, so it stands still between
			// Step calls, and WaitForSecondsRealtime counts frames too; Unity's reads the real
			// clock.
			unscaledDeltaTime = dt; unscaledTime += dt; realtimeSinceStartup += dt;
			deltaTime = dt * timeScale; time += deltaTime;
		}
	}
}
