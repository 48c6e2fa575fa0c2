// Stand-in for Unity's AudioSource: nothing is heard; it keeps its settings and a play clock in unscaled game time
// (run at pitch speed), so isPlaying stays true until the clip's length has passed (a looping clip plays until
// stopped).
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float pos, mark, _pitch = 1f;   // play position (seconds of clip) at game time mark

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public float spatialBlend { get; set; }
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public float pitch { get { return _pitch; } set { Anchor(); _pitch = value; } }

		static float now { get { return Time.unscaledTime; } }
		float length { get { return clip == null ? 0f : clip.length; } }
		float position { get { return playing && !paused ? pos + Mathf.Max(0f, now - mark) * _pitch : pos; } }
		void Anchor() { if (now >= mark) { pos = position; mark = now; } }

		public bool isPlaying { get { return playing && !paused && clip != null && (loop || position < length); } }

		// Playback position in seconds; set while stopped, it is where the next Play starts.
		public float time
		{
			get
			{
				if (clip == null) return 0f;
				float p = position;
				return loop && length > 0f ? p % length : Mathf.Min(p, length);
			}
			set { Anchor(); pos = value; }
		}

		public void Play() { Play(0); }
		// delay counts samples at 44.1 kHz.
		public void Play(ulong delay)
		{
			if (playing) pos = 0f;
			playing = true;
			paused = false;
			mark = now + delay / 44100f;
		}
		public void Stop() { playing = paused = false; pos = 0f; }
		public void Pause() { if (playing && !paused) { Anchor(); paused = true; } }
		public void UnPause() { if (paused) { paused = false; mark = Mathf.Max(mark, now); } }

		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }
	}
}
