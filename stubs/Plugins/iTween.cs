// Stand-in for the iTween tweening plug-in: each call adds an iTween component that moves, scales, rotates, fades or changes a value over time and sends onstart/onupdate/oncomplete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch }
	public enum LoopType { none, loop, pingPong }

	public string type, method;
	public float time, delay;
	public string _name;
	internal Hashtable _args;
	internal Action<float> _apply;
	internal Action _begin;
	float _elapsed;
	bool _begun;
	LoopType _loop;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		for(int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		return h;
	}

	static float F(object o) { return Convert.ToSingle(o); }
	static bool Has(Hashtable a, string k) { return a.ContainsKey(k); }
	static bool Local(Hashtable a) { return Has(a, "islocal") && (bool)a["islocal"]; }
	static Vector3 Target(Hashtable a, string key, Vector3 start) {
		Vector3 v = Has(a, key) ? (a[key] is Transform t ? t.position : (Vector3)a[key]) : start;
		if(Has(a, "x")) v.x = F(a["x"]);
		if(Has(a, "y")) v.y = F(a["y"]);
		if(Has(a, "z")) v.z = F(a["z"]);
		return v;
	}
	static Vector3 Amount(Hashtable a) {
		Vector3 v = Has(a, "amount") ? (Vector3)a["amount"] : Vector3.zero;
		if(Has(a, "x")) v.x = F(a["x"]);
		if(Has(a, "y")) v.y = F(a["y"]);
		if(Has(a, "z")) v.z = F(a["z"]);
		return v;
	}

	/// <summary>Adds the tween component; its start values are read when its delay has passed.</summary>
	static iTween Launch(GameObject target, Hashtable args, string type, Action<iTween> setup) {
		if(target == null) return null;
		// Running tweens of the same type on this object are not stopped. In iTween a new tween
		// cancels an older one of its type, while here both run and each applies its value every
		// frame.
		var tw = target.AddComponent<iTween>();
		tw.type = type;
		tw._args = args;
		tw.time = Has(args, "time") ? F(args["time"]) : 1f;
		tw.delay = Has(args, "delay") ? F(args["delay"]) : 0f;
		tw._name = Has(args, "name") ? (string)args["name"] : "";
		tw._loop = Has(args, "looptype") ? (args["looptype"] is LoopType l ? l : (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true)) : LoopType.none;
		tw._begin = () => setup(tw);
		return tw;
	}
	/// <summary>A tween whose length comes from "speed" (units a second) over the given distance.</summary>
	static void SpeedToTime(iTween tw, float distance) { if(Has(tw._args, "speed") && !Has(tw._args, "time")) tw.time = distance / Math.Max(F(tw._args["speed"]), 0.0001f); }

	void Update() {
		if(!_begun) {
			if(delay > 0) { delay -= Time.deltaTime; if(delay > 0) return; }
			_begun = true;
			_begin();
			Send("onstart", null);
		}
		// The "ignoretimescale" argument is never read, so every tween runs on the scaled
		// Time.deltaTime and stalls while Time.timeScale is 0. iTween can run on real time when
		// that argument is true.
		_elapsed += Time.deltaTime;
		float t = time <= 0 ? 1 : Mathf.Clamp01(_elapsed / time);
		_apply(Ease(t));
		if(_valueOf != null) Send("onupdate", _valueOf(Ease(t)));
		else Send("onupdate", null);
		if(t >= 1) {
			if(_loop != LoopType.none) { _elapsed = 0; if(_loop == LoopType.pingPong) { var a = _apply; _apply = p => a(1 - p); } return; }
			Destroy(this);
			Send("oncomplete", Has(_args, "oncompleteparams") ? _args["oncompleteparams"] : null);
		}
	}
	void Send(string what, object value) {
		if(!Has(_args, what)) return;
		object cb = _args[what];
		GameObject target = Has(_args, what + "target") ? (GameObject)_args[what + "target"] : gameObject;
		if(target == null) return;
		if(value == null && Has(_args, what + "params")) value = _args[what + "params"];
		if(cb is string name) target.SendMessage(name, value, SendMessageOptions.DontRequireReceiver);
		else if(cb is Action<object> act) act(value);
	}
	float Ease(float t) {
		EaseType e = EaseType.easeOutExpo;
		if(Has(_args, "easetype")) e = _args["easetype"] is EaseType et ? et : (EaseType)Enum.Parse(typeof(EaseType), _args["easetype"].ToString(), true);
		// Each curve is only approximated. Every ease-in is t squared, every ease-in-out is
		// smoothstep, and all other types use 1-(1-t)². This default covers the default
		// easeOutExpo and also spring, punch and the bounce, back and elastic eases, so none of
		// these overshoots or bounces as it does in iTween.
		switch(e) {
			case EaseType.linear: return t;
			case EaseType.easeInQuad: case EaseType.easeInCubic: case EaseType.easeInQuart: case EaseType.easeInQuint: case EaseType.easeInSine: case EaseType.easeInExpo: case EaseType.easeInCirc: case EaseType.easeInBack: case EaseType.easeInElastic: case EaseType.easeInBounce: return t * t;
			case EaseType.easeInOutQuad: case EaseType.easeInOutCubic: case EaseType.easeInOutQuart: case EaseType.easeInOutQuint: case EaseType.easeInOutSine: case EaseType.easeInOutExpo: case EaseType.easeInOutCirc: case EaseType.easeInOutBack: case EaseType.easeInOutElastic: case EaseType.easeInOutBounce: return t * t * (3 - 2 * t);
			default: return 1 - (1 - t) * (1 - t);
		}
	}

	// --- move ---
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) {
		bool local = Local(args);
		if(Has(args, "path")) { MovePath(target, args); return; }
		Launch(target, args, "move", tw => {
			Transform tr = tw.transform;
			Vector3 from = local ? tr.localPosition : tr.position, to = Target(args, "position", from);
			SpeedToTime(tw, Vector3.Distance(from, to));
			tw._apply = p => { if(local) tr.localPosition = Vector3.LerpUnclamped(from, to, p); else tr.position = Vector3.LerpUnclamped(from, to, p); };
		});
	}
	/// <summary>
	/// The path runs along straight segments starting at its first point. iTween instead follows a
	/// curve through the points, adds a leg from the current position to the path's start by
	/// default ("movetopath"), and can orient the object along the path. None of that is done here,
	/// and "islocal" is ignored.
	/// </summary>
	static void MovePath(GameObject target, Hashtable args) {
		Launch(target, args, "move", tw => {
			Vector3[] path = args["path"] is Transform[] ts ? ts.Select(x => x.position).ToArray() : (Vector3[])args["path"];
			tw._apply = p => tw.transform.position = PointOnPath(path, p);
		});
	}
	public static void MoveAdd(GameObject target, Hashtable args) {
		Launch(target, args, "move", tw => {
			Transform tr = tw.transform; Vector3 from = tr.position, to = from + Amount(args);
			tw._apply = p => tr.position = Vector3.LerpUnclamped(from, to, p);
		});
	}
	public static void MoveUpdate(GameObject target, Vector3 position, float time) { MoveUpdate(target, Hash("position", position, "time", time)); }
	/// <summary>Called every frame: moves a step of the way toward the position.</summary>
	public static void MoveUpdate(GameObject target, Hashtable args) {
		Transform tr = target.transform; bool local = Local(args);
		float time = Has(args, "time") ? F(args["time"]) : 0.05f;
		float k = time <= 0 ? 1 : Mathf.Clamp01(Time.deltaTime / time);
		Vector3 from = local ? tr.localPosition : tr.position, to = Target(args, "position", from);
		Vector3 v = Vector3.LerpUnclamped(from, to, k);
		if(local) tr.localPosition = v; else tr.position = v;
	}

	// --- scale ---
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, args, "scale", tw => {
			Transform tr = tw.transform; Vector3 from = tr.localScale, to = Target(args, "scale", from);
			tw._apply = p => tr.localScale = Vector3.LerpUnclamped(from, to, p);
		});
	}
	public static void ScaleAdd(GameObject target, Hashtable args) {
		Launch(target, args, "scale", tw => {
			Transform tr = tw.transform; Vector3 from = tr.localScale, to = from + Amount(args);
			tw._apply = p => tr.localScale = Vector3.LerpUnclamped(from, to, p);
		});
	}

	// --- rotate ---
	public static void RotateTo(GameObject target, Hashtable args) {
		Launch(target, args, "rotate", tw => {
			Transform tr = tw.transform; bool local = Local(args);
			Vector3 from = local ? tr.localEulerAngles : tr.eulerAngles;
			Vector3 to = Has(args, "rotation") ? (args["rotation"] is Transform t ? t.eulerAngles : (Vector3)args["rotation"]) : from;
			if(Has(args, "x")) to.x = F(args["x"]); if(Has(args, "y")) to.y = F(args["y"]); if(Has(args, "z")) to.z = F(args["z"]);
			Vector3 d = new Vector3(Mathf.DeltaAngle(from.x, to.x), Mathf.DeltaAngle(from.y, to.y), Mathf.DeltaAngle(from.z, to.z));
			tw._apply = p => { Vector3 e = from + d * p; if(local) tr.localEulerAngles = e; else tr.eulerAngles = e; };
		});
	}
	public static void RotateAdd(GameObject target, Hashtable args) {
		Launch(target, args, "rotate", tw => {
			Transform tr = tw.transform; Vector3 from = tr.localEulerAngles, amount = Amount(args);
			tw._apply = p => tr.localEulerAngles = from + amount * p;
		});
	}
	/// <summary>Amounts are whole turns.</summary>
	public static void RotateBy(GameObject target, Hashtable args) {
		Launch(target, args, "rotate", tw => {
			Transform tr = tw.transform; Vector3 from = tr.localEulerAngles, amount = Amount(args) * 360;
			tw._apply = p => tr.localEulerAngles = from + amount * p;
		});
	}

	// --- punch and shake: they end where they began ---
	static void Wobble(GameObject target, Hashtable args, string type, Func<Transform, Vector3> get, Action<Transform, Vector3> set, bool shake) {
		args["easetype"] = EaseType.linear;
		Launch(target, args, type, tw => {
			Transform tr = tw.transform; Vector3 start = get(tr), amount = Amount(args);
			tw._apply = p => set(tr, p >= 1 ? start : start + amount * (shake ? (1 - p) * UnityEngine.Random.Range(-1f, 1f) : (float)Math.Sin(p * Math.PI * 4) * (1 - p)));
		});
	}
	public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }
	public static void PunchScale(GameObject target, Hashtable args) { Wobble(target, args, "punch", t => t.localScale, (t, v) => t.localScale = v, false); }
	public static void PunchPosition(GameObject target, Vector3 amount, float time) { PunchPosition(target, Hash("amount", amount, "time", time)); }
	public static void PunchPosition(GameObject target, Hashtable args) { Wobble(target, args, "punch", t => t.localPosition, (t, v) => t.localPosition = v, false); }
	public static void PunchRotation(GameObject target, Vector3 amount, float time) { PunchRotation(target, Hash("amount", amount, "time", time)); }
	public static void PunchRotation(GameObject target, Hashtable args) { Wobble(target, args, "punch", t => t.localEulerAngles, (t, v) => t.localEulerAngles = v, false); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { ShakePosition(target, Hash("amount", amount, "time", time)); }
	public static void ShakePosition(GameObject target, Hashtable args) { Wobble(target, args, "shake", t => t.localPosition, (t, v) => t.localPosition = v, true); }

	// --- fade, value, audio ---
	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
	/// <summary>Fades the alpha of the renderers, texts and images on the object (and its children unless includechildren is false).</summary>
	public static void FadeTo(GameObject target, Hashtable args) {
		Launch(target, args, "fade", tw => {
			bool children = !Has(args, "includechildren") || (bool)args["includechildren"];
			float to = Has(args, "alpha") ? F(args["alpha"]) : Has(args, "amount") ? F(args["amount"]) : 0;
			var setters = new List<Action<float>>();
			// Sprite renderers, UI Graphics such as Image and Text, and TextMesh have their own
			// colours faded here. iTween fades renderer materials and its legacy GUI targets, so
			// in iTween UI images and texts would not fade.
			foreach(Component c in children ? tw.GetComponentsInChildren<Component>() : tw.GetComponents<Component>()) {
				if(c is SpriteRenderer sr) { float a0 = sr.color.a; setters.Add(p => { Color k = sr.color; k.a = Mathf.LerpUnclamped(a0, to, p); sr.color = k; }); }
				else if(c is UnityEngine.UI.Graphic g) { float a0 = g.color.a; setters.Add(p => { Color k = g.color; k.a = Mathf.LerpUnclamped(a0, to, p); g.color = k; }); }
				else if(c is TextMesh tm) { float a0 = tm.color.a; setters.Add(p => { Color k = tm.color; k.a = Mathf.LerpUnclamped(a0, to, p); tm.color = k; }); }
				else if(c is Renderer r && r.material != null) { float a0 = r.material.color.a; setters.Add(p => { Color k = r.material.color; k.a = Mathf.LerpUnclamped(a0, to, p); r.material.color = k; }); }
			}
			tw._apply = p => { foreach(var s in setters) s(p); };
		});
	}
	/// <summary>Sends onupdate with a value between from and to (float, Vector2/3 or Color).</summary>
	public static void ValueTo(GameObject target, Hashtable args) {
		Launch(target, args, "value", tw => {
			object from = args["from"], to = args["to"];
			if(from is Vector3 || from is Vector2) { Vector3 a = from is Vector2 a2 ? (Vector3)a2 : (Vector3)from, b = to is Vector2 b2 ? (Vector3)b2 : (Vector3)to; bool v2 = from is Vector2; tw._valueOf = p => v2 ? (object)(Vector2)Vector3.LerpUnclamped(a, b, p) : Vector3.LerpUnclamped(a, b, p); }
			else if(from is Color ca) { Color cb = (Color)to; tw._valueOf = p => new Color(Mathf.LerpUnclamped(ca.r, cb.r, p), Mathf.LerpUnclamped(ca.g, cb.g, p), Mathf.LerpUnclamped(ca.b, cb.b, p), Mathf.LerpUnclamped(ca.a, cb.a, p)); }
			else { float a = F(from), b = F(to); tw._valueOf = p => Mathf.LerpUnclamped(a, b, p); }
			SpeedToTime(tw, Math.Abs(from is float || from is int || from is double ? F(to) - F(from) : 1));
			tw._apply = p => { };
		});
	}
	internal Func<float, object> _valueOf;
	/// <summary>Changes an AudioSource's volume (and pitch) over time.</summary>
	public static void AudioTo(GameObject target, Hashtable args) {
		Launch(target, args, "audio", tw => {
			AudioSource src = Has(args, "audiosource") ? (AudioSource)args["audiosource"] : tw.GetComponent<AudioSource>();
			if(src == null) { tw._apply = p => { }; return; }
			float v0 = src.volume, v1 = Has(args, "volume") ? F(args["volume"]) : v0, p0 = src.pitch, p1 = Has(args, "pitch") ? F(args["pitch"]) : p0;
			tw._apply = p => { src.volume = Mathf.LerpUnclamped(v0, v1, p); src.pitch = Mathf.LerpUnclamped(p0, p1, p); };
		});
	}

	// --- paths ---
	/// <summary>The point at a fraction of the path's length, along straight segments.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent) {
		if(path.Length == 1) return path[0];
		float total = 0;
		for(int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
		float want = Mathf.Clamp01(percent) * total;
		for(int i = 1; i < path.Length; i++) {
			float seg = Vector3.Distance(path[i - 1], path[i]);
			if(want <= seg || i == path.Length - 1) return Vector3.Lerp(path[i - 1], path[i], seg == 0 ? 1 : want / seg);
			want -= seg;
		}
		return path[path.Length - 1];
	}
	public static Vector3 PointOnPath(Transform[] path, float percent) { return PointOnPath(path.Select(t => t.position).ToArray(), percent); }
	public static void PutOnPath(GameObject target, Vector3[] path, float percent) { target.transform.position = PointOnPath(path, percent); }
	public static void PutOnPath(Transform target, Vector3[] path, float percent) { target.position = PointOnPath(path, percent); }
	public static void PutOnPath(GameObject target, Transform[] path, float percent) { target.transform.position = PointOnPath(path, percent); }

	// --- stop ---
	public static void Stop() { foreach(iTween t in FindObjectsOfType<iTween>()) Destroy(t); }
	public static void Stop(GameObject target) { foreach(iTween t in target.GetComponents<iTween>()) { t.enabled = false; Destroy(t); } }
	public static void Stop(GameObject target, bool includechildren) { foreach(iTween t in includechildren ? target.GetComponentsInChildren<iTween>() : target.GetComponents<iTween>()) { t.enabled = false; Destroy(t); } }
	public static void Stop(GameObject target, string type) { foreach(iTween t in target.GetComponents<iTween>().Where(x => x.type == type.ToLowerInvariant())) { t.enabled = false; Destroy(t); } }
	public static int Count(GameObject target) { return target.GetComponents<iTween>().Length; }
}
