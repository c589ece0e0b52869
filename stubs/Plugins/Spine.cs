// Stand-in for the Spine runtime (Spine, Spine.Unity): animations are named tracks that complete after one second, scaled by the time scales.
using System.Collections.Generic;
using UnityEngine;

namespace Spine {
	public class Animation {
		public string name;
		public float Duration = 1;
		public Animation(string name) { this.name = name; }
		public string Name { get { return name; } }
	}
	public class TrackEntry {
		public Animation animation;
		public Animation Animation { get { return animation; } }
		public int TrackIndex;
		public bool Loop;
		public float TimeScale = 1;
		public float TrackTime;
		public float Delay;
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public event TrackEntryDelegate Start, End, Complete;
		/// <summary>True once the first loop has run its duration.</summary>
		public bool IsComplete { get { return TrackTime >= animation.Duration; } }
		internal int _loops;
		internal void RaiseStart() { Start?.Invoke(this); }
		internal void RaiseEnd() { End?.Invoke(this); }
		internal void RaiseComplete() { Complete?.Invoke(this); }
	}
	public class AnimationState {
		Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();
		public float TimeScale = 1;
		public event TrackEntry.TrackEntryDelegate Start, End, Complete;
		public TrackEntry SetAnimation(int track, string animationName, bool loop) {
			if(_tracks.TryGetValue(track, out TrackEntry old)) { old.RaiseEnd(); End?.Invoke(old); }
			var e = new TrackEntry { animation = new Animation(animationName), TrackIndex = track, Loop = loop };
			_tracks[track] = e;
			e.RaiseStart(); Start?.Invoke(e);
			return e;
		}
		public TrackEntry AddAnimation(int track, string animationName, bool loop, float delay) {
			if(!_tracks.ContainsKey(track)) return SetAnimation(track, animationName, loop);
			TrackEntry e = SetAnimation(track, animationName, loop);
			e.Delay = delay;
			return e;
		}
		public TrackEntry GetCurrent(int track) { return _tracks.TryGetValue(track, out TrackEntry e) ? e : null; }
		public void ClearTracks() { _tracks.Clear(); }
		public void ClearTrack(int track) { _tracks.Remove(track); }
		/// <summary>Advances every track; Complete is raised each time a loop ends.</summary>
		public void Update(float delta) {
			foreach(TrackEntry e in new List<TrackEntry>(_tracks.Values)) {
				float d = delta * TimeScale * e.TimeScale;
				if(e.Delay > 0) { e.Delay -= d; continue; }
				if(!e.Loop && e.IsComplete) continue;
				e.TrackTime += d;
				int loops = (int)(e.TrackTime / e.animation.Duration);
				if(loops > e._loops) { e._loops = loops; e.RaiseComplete(); Complete?.Invoke(e); }
			}
		}
	}
	public class Skeleton {
		public float R = 1, G = 1, B = 1, A = 1;
		public bool FlipX, FlipY;
		public float ScaleX = 1, ScaleY = 1;
		public void SetSkin(string name) { }
		public void SetToSetupPose() { }
		public void SetSlotsToSetupPose() { }
		public void SetColor(Color c) { R = c.r; G = c.g; B = c.b; A = c.a; }
	}
}

namespace Spine.Unity {
	public class SkeletonRenderer : MonoBehaviour {
		public Skeleton skeleton = new Skeleton();
		public Skeleton Skeleton { get { return skeleton; } }
		public string initialSkinName;
		public void Initialize(bool overwrite) { }
	}
	/// <summary>Plays its AnimationState on the scaled clock, at its own timeScale.</summary>
	public class SkeletonAnimation : SkeletonRenderer {
		public float timeScale = 1;
		public bool loop;
		public string _animationName;
		Spine.AnimationState _state = new Spine.AnimationState();
		public Spine.AnimationState AnimationState { get { return _state; } }
		public Spine.AnimationState state { get { return _state; } }
		public string AnimationName {
			get { TrackEntry e = _state.GetCurrent(0); return e == null ? null : e.animation.name; }
			set { _animationName = value; if(!string.IsNullOrEmpty(value)) _state.SetAnimation(0, value, loop); }
		}
		void Update() { _state.Update(Time.deltaTime * timeScale); }
	}
	public class SkeletonGraphic : SkeletonAnimation { }
	public class SkeletonUtility : MonoBehaviour { }
	public class BoneFollower : MonoBehaviour { }
}
