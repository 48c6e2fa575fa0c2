// Stand-in for Unity's ParticleSystem: no particles are simulated; it keeps its settings (with Unity's component
// defaults) and a play clock in game time. A looping system plays until stopped; a one-shot one for its duration
// plus the particles' start lifetime. The module structs read and write the system they came from.
namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	public class ParticleSystem : Component
	{
		bool playing;
		float startedAt;
		bool loop = true, playOnAwake = true;
		int maxParticles = 1000;
		float duration = 5f, rateOverTimeMultiplier = 10f, radius = 1f;
		MinMaxCurve startLifetime = 5f, startSpeed = 5f;
		MinMaxGradient startColor = Color.white;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }

		public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration + startLifetime.constant); } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Family(withChildren)) { ps.playing = true; ps.startedAt = Time.time; }
		}
		public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem ps in Family(withChildren)) ps.playing = false;
		}

		ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

		// Core sends Awake (not OnEnable) to plain components, so play-on-awake starts on the first activation.
		void Awake() { if (playOnAwake) Play(false); }

		public struct MainModule
		{
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }
			public bool loop { get { return ps.loop; } set { ps.loop = value; } }
			public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
			public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = value; } }
			public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
			public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
			public MinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public float rateOverTimeMultiplier { get { return ps.rateOverTimeMultiplier; } set { ps.rateOverTimeMultiplier = value; } }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem ps;
			internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
			public float radius { get { return ps.radius; } set { ps.radius = value; } }
		}

		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
	}
}
