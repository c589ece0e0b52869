// Stand-in for Unity's built-in components and assets (renderers, sprites, audio, particles, lines, camera, text assets): they keep what is set.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object { public int width = 1, height = 1; }
	public class Texture2D : Texture {
		public Texture2D(int w, int h) { width = w; height = h; }
		public void Apply() { }
	}
	/// <summary>A sprite asset; the stand-in's are blank placeholders with a name.</summary>
	public class Sprite : Object {
		public Texture2D texture = new Texture2D(1, 1);
		public Rect rect = new Rect(0, 0, 100, 100);
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
		public Vector2 pivot = new Vector2(50, 50);
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, rect = r, pivot = pivot }; }
	}
	/// <summary>
	/// Unity gives each property name a distinct ID. This stub uses string.GetHashCode, which can
	/// collide and, on .NET Core, changes from run to run.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } public static int PropertyToID(string n) { return n.GetHashCode(); } }
	public class Material : Object {
		Dictionary<string, object> _props = new Dictionary<string, object>();
		public Color color = Color.white;
		public Shader shader;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public Material(Shader s) { shader = s; }
		public Material(Material m) { color = m.color; shader = m.shader; _props = new Dictionary<string, object>(m._props); }
		public void SetFloat(string n, float v) { _props[n] = v; }
		public float GetFloat(string n) { return _props.TryGetValue(n, out object v) ? (float)v : 0; }
		public void SetColor(string n, Color c) { _props[n] = c; if(n == "_Color") color = c; }
		/// <summary>
		/// Unity scales the named texture property. This stub ignores the name and always sets
		/// mainTextureScale.
		/// </summary>
		public void SetTextureScale(string n, Vector2 s) { mainTextureScale = s; }
	}
	public class Font : Object { }
	public class TextAsset : Object {
		string _text;
		public TextAsset() { _text = ""; }
		public TextAsset(string text) { _text = text; }
		public string text { get { return _text; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(_text); } }
	}

	public enum GradientMode { Blend = 0, Fixed = 1 }
	[Serializable] public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
	[Serializable] public struct GradientAlphaKey { public float alpha; public float time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }
	[Serializable]
	public class Gradient {
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		public GradientMode mode;
		/// <summary>
		/// Unity blends the color and alpha keys at t. This stub ignores t and the mode and returns
		/// the first key's color, or white when there are no keys.
		/// </summary>
		public Color Evaluate(float t) { return colorKeys.Length > 0 ? colorKeys[0].color : Color.white; }
	}
	[Serializable] public struct Keyframe { public float time, value; public Keyframe(float t, float v) { time = t; value = v; } }
	[Serializable]
	public class AnimationCurve {
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] k) { keys = k; }
		public float Evaluate(float t) {
			if(keys.Length == 0) return 0;
			if(t <= keys[0].time) return keys[0].value;
			for(int i = 1; i < keys.Length; i++) if(t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
			return keys[keys.Length - 1].value;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material((Shader)null);
		public Material sharedMaterial;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// Unity's bounds enclose the drawn mesh or sprite. This stub's box is centered on the
		/// transform with the lossy scale as its size.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size = Vector2.one;
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer {
		Vector3[] _points = new Vector3[2];
		public Color startColor = Color.white, endColor = Color.white;
		public int positionCount { get { return _points.Length; } set { Array.Resize(ref _points, value); } }
		public void SetPosition(int i, Vector3 p) { _points[i] = p; }
		public void SetPositions(Vector3[] p) { _points = (Vector3[])p.Clone(); }
		public int GetPositions(Vector3[] p) { Array.Copy(_points, p, Math.Min(p.Length, _points.Length)); return _points.Length; }
	}
	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}


	public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2, CustomAxis = 3 }
	/// <summary>An orthographic camera over the 1080x1920 screen.</summary>
	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float depth;
		public Color backgroundColor = Color.black;
		public TransparencySortMode transparencySortMode;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main {
			get {
				foreach(GameObject go in Engine.AllObjects()) {
					if(go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if(c != null && c.enabled) return c;
				}
				return null;
			}
		}
		float HalfW { get { return orthographicSize * aspect; } }
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector3 local = new Vector3((v.x - 0.5f) * 2 * HalfW, (v.y - 0.5f) * 2 * orthographicSize, v.z);
			Vector3 p = transform.position + transform.rotation * new Vector3(local.x, local.y, 0);
			return new Vector3(p.x, p.y, transform.position.z + v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3(local.x / (2 * HalfW) + 0.5f, local.y / (2 * orthographicSize) + 0.5f, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Ray ScreenPointToRay(Vector3 s) { Vector3 o = ScreenToWorldPoint(new Vector3(s.x, s.y, 0)); return new Ray(o, transform.forward); }
	}
	public class AudioListener : Behaviour {
		public static float volume = 1;
		public static bool pause;
	}
}
