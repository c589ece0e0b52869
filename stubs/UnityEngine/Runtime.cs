// Stand-in for Unity's runtime services: Debug, Application, PlayerPrefs, Resources, Screen, Input, scene management.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Debug {
		/// <summary>Each line the game logs, with its level; the host prints it.</summary>
		public static Action<LogType, string> Output = (t, m) => Console.WriteLine("[" + t + "] " + m);
		public static void Log(object m) { Output(LogType.Log, m?.ToString() ?? "Null"); }
		/// <summary>
		/// The context object is dropped here, while Unity uses it to highlight that object in the
		/// editor's console.
		/// </summary>
		public static void Log(object m, Object context) { Log(m); }
		public static void LogWarning(object m) { Output(LogType.Warning, m?.ToString() ?? "Null"); }
		public static void LogWarning(object m, Object context) { LogWarning(m); }
		public static void LogError(object m) { Output(LogType.Error, m?.ToString() ?? "Null"); }
		public static void LogError(object m, Object context) { LogError(m); }
		public static void LogException(Exception e) { Output(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		/// <summary>
		/// These draw nothing in this stub, unlike Unity, which draws the line or ray in the Scene
		/// view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c, float t) { }
	}

	public static class Application {
		static string _data;
		/// <summary>The host chooses it; by default a folder under the user's home.</summary>
		public static string persistentDataPath {
			get { if(_data == null) persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bubblegame"); return _data; }
			set { _data = value; Directory.CreateDirectory(value); }
		}
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string version = "1.0";
		public static string identifier = "com.example.bubbles";
		public static int targetFrameRate = 60;
		public static bool runInBackground;
		/// <summary>
		/// Always true here, while Unity gives false in edit mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>Opening a page is the host's business: it is logged.</summary>
		public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
		/// <summary>
		/// Only sets a flag on Engine for the host to read, where Unity closes the player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	/// <summary>A real key-value store, kept in the data folder as JSON.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, JsonElement> _values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, JsonElement> Values {
			get {
				if(_values == null) _values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return _values;
			}
		}
		internal static void Forget() { _values = null; }
		/// <summary>
		/// Each set writes the whole file at once, unlike Unity, which writes to disk on Save or
		/// when the application quits.
		/// </summary>
		static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }
		public static void SetFloat(string key, float v) { Set(key, v); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int d) { return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : d; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float d) { return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : d; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string d) { return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : d; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}

	public static class Resources {
		static Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		/// <summary>The host registers what a build's Resources folder would hold.</summary>
		public static void Register(string path, Object asset) { _assets[path] = asset; }
		public static Object Load(string path) { return _assets.TryGetValue(path, out Object o) ? o : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		public static Object Load(string path, Type t) { Object o = Load(path); return o != null && t.IsInstanceOfType(o) ? o : null; }
		/// <summary>
		/// Any registered path that begins with the string matches, so "Lev" also takes "Levels/a",
		/// unlike Unity, which loads the contents of a folder.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object { return _assets.Where(p => p.Key.StartsWith(path)).Select(p => p.Value).OfType<T>().ToArray(); }
	}

	public static class Screen {
		/// <summary>
		/// These are fixed values the host may change, where Unity reports the real window or
		/// display size.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public class Gyroscope { public bool enabled; public Vector3 gravity = new Vector3(0, -1, 0); public Quaternion attitude = Quaternion.identity; public Vector3 rotationRate; public Vector3 userAcceleration; }

	/// <summary>Input the host sets: pointer position and button 0, acceleration, gyro.</summary>
	public static class Input {
		static bool _held, _down, _up;
		public static Vector3 mousePosition;
		public static Vector3 acceleration = new Vector3(0, -1, 0);
		public static Gyroscope gyro = new Gyroscope();
		public static bool GetMouseButtonDown(int b) { return b == 0 && _down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && _up; }
		public static bool GetMouseButton(int b) { return b == 0 && _held; }
		/// <summary>
		/// Only "Fire1" answers here, tied to button 0, while Unity reads any button defined in its
		/// Input Manager.
		/// </summary>
		public static bool GetButton(string name) { return name == "Fire1" && _held; }
		/// <summary>The host presses or releases button 0; GetMouseButtonDown/Up hold for the next frame only.</summary>
		public static void SetButton(bool held) { if(held && !_held) _down = true; if(!held && _held) _up = true; _held = held; }
		internal static void EndFrame() { _down = _up = false; }

		static GameObject _over, _pressed;
		/// <summary>OnMouseEnter/Over/Exit/Down/Up/UpAsButton to the scripts of the collider under the pointer, as Unity sends them.</summary>
		internal static void SendMouseMessages() {
			GameObject hit = ObjectUnderPointer();
			if(hit != _over) {
				if(_over != null) _over.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
				if(hit != null) hit.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
				_over = hit;
			}
			if(hit != null) hit.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
			if(_down && hit != null) { _pressed = hit; hit.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver); }
			if(_held && _pressed != null) _pressed.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			if(_up && _pressed != null) {
				GameObject p = _pressed; _pressed = null;
				p.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				if(p == hit) p.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			}
		}
		static GameObject ObjectUnderPointer() {
			Camera cam = Camera.main;
			if(cam == null) return null;
			Collider2D c2 = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(mousePosition), Physics2D.DefaultRaycastLayers);
			if(c2 != null) return c2.gameObject;
			return Physics.Raycast(cam.ScreenPointToRay(mousePosition), out RaycastHit h) ? h.collider.gameObject : null;
		}
		internal static void Reset() { _over = _pressed = null; _held = _down = _up = false; mousePosition = Vector3.zero; acceleration = new Vector3(0, -1, 0); }
	}

	/// <summary>
	/// These are fixed strings, not read from the machine as Unity does.
	/// </summary>
	public static class SystemInfo { public static string deviceUniqueIdentifier = "stand-in-device"; public static string deviceModel = "stand-in"; public static string operatingSystem = "Linux"; }
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single = 0, Additive = 1 }
	public struct Scene {
		internal string _name; internal int _handle;
		public string name { get { return _name; } }
		public bool isLoaded { get { return _name != null; } }
		public int handle { get { return _handle; } }
		public static bool operator ==(Scene a, Scene b) { return a._handle == b._handle; }
		public static bool operator !=(Scene a, Scene b) { return a._handle != b._handle; }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return _handle; }
	}
	public static class SceneManager {
		static Scene _active;
		static int _next = 1;
		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
		public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;
		public static Scene GetActiveScene() { return _active; }
		/// <summary>Loads at the end of this frame, as Unity does.</summary>
		public static void LoadScene(string name) { Engine.RequestScene(name); }
		/// <summary>
		/// The mode is ignored, so an Additive load is requested like any other, and sceneLoaded
		/// always reports Single, unlike Unity.
		/// </summary>
		public static void LoadScene(string name, LoadSceneMode mode) { Engine.RequestScene(name); }
		public static AsyncOperation LoadSceneAsync(string name) {
			var op = new AsyncOperation();
			Engine.RequestScene(name);
			sceneLoaded += Done;
			void Done(Scene s, LoadSceneMode m) { op._done = true; sceneLoaded -= Done; }
			return op;
		}
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) { return LoadSceneAsync(name); }
		internal static Scene SetActive(string name) { _active = new Scene { _name = name, _handle = _next++ }; return _active; }
		internal static void RaiseLoaded(Scene prev, Scene scene) {
			if(prev.isLoaded) sceneUnloaded?.Invoke(prev);
			sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
			activeSceneChanged?.Invoke(prev, scene);
		}
		internal static void Reset() { _active = new Scene(); sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
	}
}

namespace UnityEngine {
	/// <summary>Editor drawing: nothing is drawn outside the editor.</summary>
	public static class Gizmos {
		public static Color color;
		public static void DrawWireSphere(Vector3 c, float r) { }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawIcon(Vector3 c, string name, bool allowScaling) { }
	}

	/// <summary>
	/// The game's remote tuning server, a plain stand-in: values come from RemoteSettings.json in the
	/// data folder (a JSON object of key to number), and Updated is raised once after the game starts.
	/// </summary>
	public static class RemoteSettings {
		public delegate void UpdatedEventHandler();
		public static event UpdatedEventHandler Updated;
		static Dictionary<string, JsonElement> _values;
		static Dictionary<string, JsonElement> Values {
			get {
				if(_values == null) {
					string p = Path.Combine(Application.persistentDataPath, "RemoteSettings.json");
					_values = File.Exists(p) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(p)) : new Dictionary<string, JsonElement>();
				}
				return _values;
			}
		}
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue; }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		static bool _answered;
		/// <summary>The server's one answer: Updated is raised in the first frame that has a listener.</summary>
		internal static void Poll() {
			if(_answered || Updated == null) return;
			_answered = true;
			_values = null;
			Updated();
		}
		internal static void Reset() { _answered = false; _values = null; }
	}

	/// <summary>A web request (GET) answered through HttpClient; yield it to wait for the answer.</summary>
	public class WWW : CustomYieldInstruction, IDisposable {
		static readonly System.Net.Http.HttpClient _client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly System.Threading.Tasks.Task<string> _task;
		public string url { get; private set; }
		public WWW(string url) {
			this.url = url;
			_task = _client.GetStringAsync(url);
		}
		public bool isDone { get { return _task.IsCompleted; } }
		/// <summary>On the simulated clock the answer is awaited (up to the client's timeout) when first asked for, so it arrives the next frame.</summary>
		public override bool keepWaiting { get { try { _task.Wait(); } catch(AggregateException) { } return !_task.IsCompleted; } }
		public string text { get { return _task.IsCompletedSuccessfully ? _task.Result : ""; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
		public string error { get { return _task.IsFaulted ? _task.Exception.InnerException.Message : _task.IsCompleted ? null : ""; } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		/// <summary>
		/// Does nothing here, while Unity's Dispose aborts a request that is still running.
		/// </summary>
		public void Dispose() { }
	}
}
