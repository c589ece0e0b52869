// Stand-in for Unity's audio and particles: AudioSource and ParticleSystem play for their clip's length or duration on the simulated clock.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>A sound asset; a blank placeholder lasts one second.</summary>
	public class AudioClip : Object {
		public float length = 1;
		public int samples = 44100, frequency = 44100, channels = 1;
		/// <summary>
		/// Unlike Unity, this stub ignores the channels and stream arguments: channels stays 1 and
		/// the clip holds no sample data, only a length of lengthSamples / frequency seconds, such
		/// as 88200 / 44100 = 2.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, samples = lengthSamples, frequency = frequency, length = (float)lengthSamples / frequency }; }
	}
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, playOnAwake = true, mute, ignoreListenerVolume, ignoreListenerPause;
		public int priority = 128;
		float _startedAt = -1, _stoppedAt = -1;
		public float time { get { return isPlaying ? (Time.time - _startedAt) * Math.Abs(pitch) : 0; } set { _startedAt = Time.time - value; } }
		/// <summary>True from Play until the clip's length (divided by the pitch) has passed, or for good when looping.</summary>
		public bool isPlaying {
			get {
				if(_startedAt < 0 || clip == null || _stoppedAt >= _startedAt) return false;
				return loop || (Time.time - _startedAt) * Math.Max(Math.Abs(pitch), 0.01f) < clip.length;
			}
		}
		/// <summary>What has been played, in order: the clip, its volume (times the listener's) and pitch.</summary>
		public static readonly List<(string clip, float volume, float pitch)> Played = new List<(string, float, float)>();
		void Awake() { if(playOnAwake && clip != null) Play(); }
		public void Play() { _startedAt = Time.time; _stoppedAt = -1; if(clip != null) Played.Add((clip.name, volume * AudioListener.volume, pitch)); }
		/// <summary>
		/// Unity plays the clip once over whatever is playing. This stub does nothing: isPlaying is
		/// unchanged and nothing is added to Played.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float v) { }
		public void Stop() { _stoppedAt = Time.time; }
		/// <summary>
		/// Unity's Pause keeps the playback position so play can resume. Here it acts exactly like
		/// Stop, and a later Play starts again from zero.
		/// </summary>
		public void Pause() { _stoppedAt = Time.time; }
		/// <summary>
		/// Unity plays the clip through a temporary source at the point. This stub plays nothing
		/// and records nothing in Played.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p, float v) { }
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
	/// <summary>Plays for its duration (for good when looping); particles are counted, not drawn.</summary>
	public class ParticleSystem : Component {
		public struct MinMaxCurve {
			public float constant, constantMin, constantMax;
			public MinMaxCurve(float c) { constant = constantMin = constantMax = c; }
			public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; }
			public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); }
		}
		public struct MinMaxGradient {
			public Color color, colorMin, colorMax;
			public Gradient gradient;
			public MinMaxGradient(Color c) { color = colorMin = colorMax = c; gradient = null; }
			public MinMaxGradient(Color a, Color b) { color = b; colorMin = a; colorMax = b; gradient = null; }
			public MinMaxGradient(Gradient g) { gradient = g; color = colorMin = colorMax = g.Evaluate(0); }
			public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
			public static implicit operator MinMaxGradient(Gradient g) { return new MinMaxGradient(g); }
		}
		public struct Burst {
			public float time; public short count;
			public Burst(float time, short count) { this.time = time; this.count = count; }
			public Burst(float time, int count) { this.time = time; this.count = (short)count; }
		}
		public struct Particle {
			public Vector3 position, velocity;
			public float remainingLifetime, startLifetime, startSize;
			public Color32 startColor;
		}
		[Serializable] internal class Settings {
			public float duration = 5, simulationSpeed = 1, startDelay, gravityModifier;
			public bool loop = true, playOnAwake = true, emissionEnabled = true, colorOverLifetimeEnabled, shapeEnabled = true;
			public MinMaxCurve startLifetime = 5, startSize = 1, startSpeed = 5, startRotation = 0, rateOverTime = 10;
			public MinMaxGradient startColor = Color.white, colorOverLifetime = Color.white;
			public int maxParticles = 1000, burstCount;
			public ParticleSystemSimulationSpace simulationSpace;
			public float radius = 1;
		}
		internal Settings _settings = new Settings();
		internal Particle[] _particles = new Particle[0];
		float _startedAt = -1;
		bool _stopped = true, _awoke;

		public struct MainModule {
			internal ParticleSystem _ps;
			public float duration { get { return _ps._settings.duration; } set { _ps._settings.duration = value; } }
			public bool loop { get { return _ps._settings.loop; } set { _ps._settings.loop = value; } }
			public bool playOnAwake { get { return _ps._settings.playOnAwake; } set { _ps._settings.playOnAwake = value; } }
			public float simulationSpeed { get { return _ps._settings.simulationSpeed; } set { _ps._settings.simulationSpeed = value; } }
			public MinMaxCurve startDelay { get { return _ps._settings.startDelay; } set { _ps._settings.startDelay = value.constant; } }
			public MinMaxCurve startLifetime { get { return _ps._settings.startLifetime; } set { _ps._settings.startLifetime = value; } }
			public MinMaxCurve startSize { get { return _ps._settings.startSize; } set { _ps._settings.startSize = value; } }
			public MinMaxCurve startSpeed { get { return _ps._settings.startSpeed; } set { _ps._settings.startSpeed = value; } }
			public float startSpeedMultiplier { get { return _ps._settings.startSpeed.constant; } set { _ps._settings.startSpeed = value; } }
			public MinMaxCurve startRotation { get { return _ps._settings.startRotation; } set { _ps._settings.startRotation = value; } }
			public MinMaxGradient startColor { get { return _ps._settings.startColor; } set { _ps._settings.startColor = value; } }
			public MinMaxCurve gravityModifier { get { return _ps._settings.gravityModifier; } set { _ps._settings.gravityModifier = value.constant; } }
			public int maxParticles { get { return _ps._settings.maxParticles; } set { _ps._settings.maxParticles = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return _ps._settings.simulationSpace; } set { _ps._settings.simulationSpace = value; } }
		}
		public struct EmissionModule {
			internal ParticleSystem _ps;
			public bool enabled { get { return _ps._settings.emissionEnabled; } set { _ps._settings.emissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return _ps._settings.rateOverTime; } set { _ps._settings.rateOverTime = value; } }
			public MinMaxCurve rate { get { return rateOverTime; } set { rateOverTime = value; } }
			/// <summary>
			/// Unity stores the burst at the given index with its time. This stub ignores index and
			/// time and keeps only the count.
			/// </summary>
			public void SetBurst(int index, Burst burst) { _ps._settings.burstCount = burst.count; }
		}
		public struct ColorOverLifetimeModule {
			internal ParticleSystem _ps;
			public bool enabled { get { return _ps._settings.colorOverLifetimeEnabled; } set { _ps._settings.colorOverLifetimeEnabled = value; } }
			public MinMaxGradient color { get { return _ps._settings.colorOverLifetime; } set { _ps._settings.colorOverLifetime = value; } }
		}
		public struct ShapeModule {
			internal ParticleSystem _ps;
			public bool enabled { get { return _ps._settings.shapeEnabled; } set { _ps._settings.shapeEnabled = value; } }
			public float radius { get { return _ps._settings.radius; } set { _ps._settings.radius = value; } }
		}
		public MainModule main { get { return new MainModule { _ps = this }; } }
		public EmissionModule emission { get { return new EmissionModule { _ps = this }; } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule { _ps = this }; } }
		public ShapeModule shape { get { return new ShapeModule { _ps = this }; } }

		public float duration { get { return _settings.duration; } }
		public bool loop { get { return _settings.loop; } set { _settings.loop = value; } }
		public bool playOnAwake { get { return _settings.playOnAwake; } set { _settings.playOnAwake = value; } }
		public float startLifetime { get { return _settings.startLifetime.constant; } set { _settings.startLifetime = value; } }
		public float startSize { get { return _settings.startSize.constant; } set { _settings.startSize = value; } }
		public float startSpeed { get { return _settings.startSpeed.constant; } set { _settings.startSpeed = value; } }
		public Color startColor { get { return _settings.startColor.color; } set { _settings.startColor = value; } }
		public float startDelay { get { return _settings.startDelay; } set { _settings.startDelay = value; } }
		public float simulationSpeed { get { return _settings.simulationSpeed; } set { _settings.simulationSpeed = value; } }
		public int maxParticles { get { return _settings.maxParticles; } set { _settings.maxParticles = value; } }

		/// <summary>
		/// Unity starts a play-on-awake system when it awakes. This stub starts it at the first
		/// read of time or isPlaying while the object is active, so time counts from that read.
		/// </summary>
		bool AutoPlay() { if(!_awoke && gameObject.activeInHierarchy) { _awoke = true; if(_settings.playOnAwake) Play(); } return true; }
		public float time { get { AutoPlay(); return _startedAt < 0 ? 0 : (Time.time - _startedAt) * _settings.simulationSpeed; } set { _startedAt = Time.time - value / Math.Max(_settings.simulationSpeed, 0.0001f); } }
		public bool isPlaying { get { AutoPlay(); return !_stopped && gameObject.activeInHierarchy && (_settings.loop || time < _settings.duration); } }
		public bool isEmitting { get { return isPlaying && _settings.emissionEnabled; } }
		/// <summary>
		/// Unity reports the particles actually alive. While playing, this stub estimates the count
		/// as rateOverTime times the smaller of time and startLifetime, capped at maxParticles:
		/// rate 10, lifetime 5 and 2 seconds in give 20. Otherwise it gives the length of the
		/// set-particle array.
		/// </summary>
		public int particleCount { get { return isPlaying ? Math.Min(_settings.maxParticles, Math.Max(_particles.Length, (int)(_settings.rateOverTime.constant * Math.Min(time, _settings.startLifetime.constant)))) : _particles.Length; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { _awoke = true; _startedAt = Time.time; _stopped = false; if(withChildren) foreach(ParticleSystem c in Children()) c.Play(false); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior b) { _awoke = true; _stopped = true; if(b == ParticleSystemStopBehavior.StopEmittingAndClear) _particles = new Particle[0]; if(withChildren) foreach(ParticleSystem c in Children()) c.Stop(false, b); }
		public void Pause() { _stopped = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { _particles = new Particle[0]; if(withChildren) foreach(ParticleSystem c in Children()) c.Clear(false); }
		public void Simulate(float t) { time = t; }
		public int GetParticles(Particle[] p) { int n = Math.Min(p.Length, _particles.Length); Array.Copy(_particles, p, n); return n; }
		public void SetParticles(Particle[] p, int n) { _particles = new Particle[n]; Array.Copy(p, _particles, n); }
		public bool IsAlive() { return isPlaying || _particles.Length > 0; }
		/// <summary>
		/// Unity also checks child systems when withChildren is true. This stub ignores the
		/// argument.
		/// </summary>
		public bool IsAlive(bool withChildren) { return IsAlive(); }
		IEnumerable<ParticleSystem> Children() { foreach(ParticleSystem c in GetComponentsInChildren<ParticleSystem>(true)) if(c != this) yield return c; }
	}
}
