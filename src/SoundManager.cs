using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VelvoMex;

/// <summary>
/// Plays the effects on pooled SoundObjects and the music on two sources of its own, so a new
/// track can fade in while the old one fades out. Clips are loaded from Resources by path, e.g.
/// "Sound/Pop02". Volumes come from GameOption.
/// </summary>
public class SoundManager : MonobehaviourSingleton<SoundManager>
{
	readonly Dictionary<string, SoundGroup> groups = new Dictionary<string, SoundGroup>();
	AudioSource[] bgmSources;
	AudioSource bgm;
	Coroutine bgmFade;

	public float finalSEVol { get { return GameOption.masterVol * GameOption.SEVol; } }
	float finalBGMVol { get { return GameOption.masterVol * GameOption.BGMVol; } }

	protected override void RuntimeInitialize()
	{
		base.RuntimeInitialize();
		bgmSources = new AudioSource[] { gameObject.AddComponent<AudioSource>(), gameObject.AddComponent<AudioSource>() };
	}

	public bool HasGroup(string groupName)
	{
		return groups.ContainsKey(groupName);
	}

	/// <summary>
	/// A group is made the first time it is asked for.
	/// </summary>
	public SoundGroup GetGroup(string groupName)
	{
		SoundGroup group;
		if (!groups.TryGetValue(groupName, out group))
			groups.Add(groupName, group = new SoundGroup());
		return group;
	}

	public SoundObject Play2DSE(string path, string group = "", Transform parent = null, bool loop = false, bool paused = false, float volume = 1f, float time = 0f, float pitch = 1f)
	{
		return Play2DSE(Resources.Load<AudioClip>(path), group, parent, loop, paused, volume, time, pitch);
	}

	/// <summary>
	/// The sound returns to the pool by itself once it has stopped and is not paused.
	/// </summary>
	public SoundObject Play2DSE(AudioClip clip, string group = "", Transform parent = null, bool loop = false, bool paused = false, float volume = 1f, float time = 0f, float pitch = 1f)
	{
		SoundObject so = ObjectPoolManager.inst.GetObjectComponent<SoundObject>(PrefabNames.SOUND_OBJ);
		if (parent != null)
			so.transform.SetParent(parent, false);
		so.GetComponent<AudioSource>().pitch = pitch;
		so.Initialize(clip, group, 0f, true, loop, volume, time);
		if (paused)
			so.pause = true;
		return so;
	}

	public void Play2DSEDelayed(string path, float startDelay = 0f)
	{
		SoundObject so = ObjectPoolManager.inst.GetObjectComponent<SoundObject>(PrefabNames.SOUND_OBJ);
		so.GetComponent<AudioSource>().pitch = 1f;
		so.Initialize(Resources.Load<AudioClip>(path), string.Empty, 0f, false);
		so.Play(startDelay);
	}

	/// <summary>
	/// A null path fades the music out; time is where the new track starts, in seconds.
	/// </summary>
	public void CrossFadeBGM(string path, bool loop, float fade, float time = 0f)
	{
		if (bgmFade != null)
			StopCoroutine(bgmFade);
		bgmFade = StartCoroutine(CrossFade(path == null ? null : Resources.Load<AudioClip>(path), loop, fade, time));
	}

	IEnumerator CrossFade(AudioClip clip, bool loop, float fade, float time)
	{
		AudioSource from = bgm;
		float fromVol = from != null ? from.volume : 0f;
		// A fade cut short leaves the other source half faded; it is stopped here.
		foreach (AudioSource source in bgmSources)
		{
			if (source != from)
				source.Stop();
		}

		bgm = null;
		if (clip != null)
		{
			bgm = bgmSources[from == bgmSources[0] ? 1 : 0];
			bgm.clip = clip;
			bgm.loop = loop;
			bgm.volume = 0f;
			bgm.Play();
			bgm.time = time;
		}

		yield return new WaitForSecondsDuring(fade, (w) =>
		{
			if (from != null)
				from.volume = Mathf.Lerp(fromVol, 0f, w.passedRatio);
			if (bgm != null)
				bgm.volume = Mathf.Lerp(0f, finalBGMVol, w.passedRatio);
		});

		if (from != null)
			from.Stop();
		bgmFade = null;
	}

	/// <summary>
	/// Applies a volume change to the playing track; a fade under way reaches the new volume.
	/// </summary>
	public void ModifyCurrentBGMVolume()
	{
		if (bgm != null && bgmFade == null)
			bgm.volume = finalBGMVol;
	}
}
