/*
 * Wraps a pooled AudioSource so a sound can be configured, played, faded and grouped through one
 * component. Each LateUpdate sets the source volume to the manager's effect volume times the group
 * volume times localVol. Fades therefore change only localVol, and the product follows on the next
 * frame. The sound belongs to the group named by groupName, and leaves it on destruction while the
 * manager still exists. Once the sound is neither paused nor playing, its object goes back to the
 * object pool.
 */
using VelvoMex;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

[RequireComponent(typeof(AudioSource)), DisallowMultipleComponent]
public sealed class SoundObject : JMonoBehaviour
{
	[SerializeField, HideInInspector]
	[FormerlySerializedAs("audioSrc")]
	AudioSource _audioSource;
	AudioSource audioSrc { get { return JUtility.CacheComponent(gameObject, ref _audioSource); } }

	/// <summary>
	/// Kept apart from the source because AudioSource.isPlaying is false while paused. Without this
	/// flag, a paused sound would count as finished and be returned to the pool.
	/// </summary>
	[SerializeField, HideInInspector]
	[FormerlySerializedAs("_pause")]
	bool _pause = false;
	
#region UnityCallbacks
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// When the source plays on awake, enabling clears the stored flag and unpauses the source.
		if (playOnAwake)
			pause = false;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (SoundManager.hasInst)
			group.Leave(this);
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		audioSrc.volume = SoundManager.inst.finalSEVol * group.groupVol * localVol;
		
		// Runs after the volume update. A stopped sound, including a non-looping clip that reached
		// its end, is returned to the pool here.
		if (finished)
			ObjectPoolManager.inst.Return(gameObject);
	}
#endregion

	bool finished { get { return !pause && !playing; } }

	[SerializeField, HideInInspector]
	[FormerlySerializedAs("_groupName")]
	string _groupName = string.Empty;
	public SoundGroup group { get { return SoundManager.inst.GetGroup(groupName); } }

	[SerializeField, HideInInspector]
	[FormerlySerializedAs("_volumeMultiplier")]
	float _localVolume = 1f;
#region AudioSrcWrapper
	public AudioClip clip { get { return audioSrc.clip; } set { audioSrc.clip = value; } }

	public string clipName { get { return clip == null ? string.Empty : clip.name; } }

	public string groupName
	{
		get { return _groupName; }
		set
		{
			// Checks the old name first, so the component leaves its previous group before the new
			// name is stored and group resolves to the new one.
			if (SoundManager.inst.HasGroup(groupName))
				group.Leave(this);

			_groupName = value;
			group.Join(this);
		}
	}

	public float spatialBlend { get { return audioSrc.spatialBlend; } set { audioSrc.spatialBlend = value; } }
	
	public float localVol { get { return _localVolume; } set { _localVolume = value; } }

	public float finalVol { get { return audioSrc.volume; } }


	public void Initialize(
		AudioClip clip,
		string groupName,
		float spatialBlend,
		bool playing = true,
		bool loop = false,
		float vol = 1f,
		float time = 0f,
		float maxDist = 500f, //Custom defined
		AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic // Unity Default
	)
	{
		// Setting groupName joins the group. playing is set last, so the source starts or stops
		// only after clip, time, distance, rolloff and pause are in place.
		this.clip = clip;
		this.groupName = groupName;
		this.spatialBlend = spatialBlend;
		this.loop = loop;
		this.localVol = vol;
		this.time = time;
		this.maxDist = maxDist;
		this.rolloffMode = rolloffMode;
		this.pause = false;
		this.playing = playing;
	}

	public float time { get { return audioSrc.time; } set { audioSrc.time = value; } }

	public float maxDist { get { return audioSrc.maxDistance; } set { audioSrc.maxDistance = value; } }

	public bool playing
	{
		get { return audioSrc.isPlaying; }
		// true calls Play and false calls Stop, and both clear the stored pause flag.
		set
		{
			if (value)
				Play();
			else
				Stop();
		}
	}

	public bool playOnAwake { get { return audioSrc.playOnAwake; } set { audioSrc.playOnAwake = value; } }
	public bool mute { get { return audioSrc.mute; } set { audioSrc.mute = value; } }
	public bool loop { get { return audioSrc.loop; } set { audioSrc.loop = value; } }
	public AudioRolloffMode rolloffMode { get { return audioSrc.rolloffMode; } set { audioSrc.rolloffMode = value; } }
	public bool pause
	{
		get { return _pause; }
		set
		{
			_pause = value;
			if (_pause)
				audioSrc.Pause();
			else
				audioSrc.UnPause();
		}
	}

#endregion

	public void Play()
	{
		pause = false;
		audioSrc.Play();
	}

	public void Play(float delay)
	{
		pause = false;
		// The delay in seconds is converted by JUtility.GetDelayHz for the AudioSource.Play
		// overload that takes a sample-based delay.
		audioSrc.Play(JUtility.GetDelayHz(delay));
	}

	public void Stop()
	{
		pause = false;
		audioSrc.Stop();
	}

	public void FadeVolume(float targetVol, float duration)
	{
		StartCoroutine(FadeVolumeCoroutine(targetVol, duration));
	}
	IEnumerator FadeVolumeCoroutine(float targetVol, float duration)
	{
		// Captures the starting volume once, and each callback lerps from it by w.passedRatio.
		// Fading from 1 to 0 gives 0.5 when the ratio is 0.5.
		float startVol = localVol;

		yield return new WaitForSecondsDuring(duration, (w) =>
		{
			localVol = Mathf.Lerp(startVol, targetVol, w.passedRatio);
		});
	}

	public void PingPongVolume(float targetVol, float duration)
	{
		StartCoroutine(PingPongVolumeCoroutine(targetVol, duration));
	}
	IEnumerator PingPongVolumeCoroutine(float targetVol, float duration)
	{
		float startVol = localVol;
		// The first half of the duration moves toward targetVol, and the second half lerps back to
		// the captured start.
		yield return new WaitForSecondsDuring(duration / 2f, (w) =>
		{
			localVol = Mathf.Lerp(startVol, targetVol, w.passedRatio);
		});

		yield return new WaitForSecondsDuring(duration / 2f, (w) =>
		{
			localVol = Mathf.Lerp(targetVol, startVol, w.passedRatio);
		});
	}
	
	protected override void Reset()
	{
		base.Reset();
		_audioSource = GetComponent<AudioSource>();
	}

}
