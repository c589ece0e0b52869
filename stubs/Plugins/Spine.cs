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
}

namespace Spine.Unity {
	/// <summary>Plays its AnimationState on the scaled clock, at its own timeScale.</summary>
	public class SkeletonAnimation : MonoBehaviour {
		public float timeScale = 1;
		public bool loop;
		Spine.AnimationState _state = new Spine.AnimationState();
		public Spine.AnimationState AnimationState { get { return _state; } }
		public Spine.AnimationState state { get { return _state; } }
		void Update() { _state.Update(Time.deltaTime * timeScale); }
	}
}
