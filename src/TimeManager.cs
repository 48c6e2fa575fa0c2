/*
 * Created before the first scene loads and kept across scenes. Wraps Unity's global time scale
 * with a pause that remembers the last scale set. Once the database is ready, it adds each frame's
 * scaled time, in ticks, to the user's play time.
 */
using System;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
	//
	// Static members
	//
	public const long Second2Ticks = 10000000L;
	/// <summary>
	/// One tick is 100 ns, as with DateTime, so 10,000,000 ticks make one second.
	/// </summary>
	public const float Ticks2Second = (float)(1.0 / (double)TimeManager.Second2Ticks);

	public static TimeManager inst { get; private set; }

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	public static void Construct()
	{
		TimeManager.inst = new GameObject("TimeManager").AddComponent<TimeManager>();
		DontDestroyOnLoad(inst);
	}

	//
	// Member variables
	//

	private float _timeScale = 1f;
	private float _animationTimeScale = 1f;
	private float beforeTimeScale { get; set; }

	public float timeScale
	{
		// Returns the last scale set rather than the live one, so after setting 2 and pausing it
		// still reads 2, and Unpause restores 2.
		get { return beforeTimeScale; }
		set
		{
			this.beforeTimeScale = value;
			this._timeScale = value;
			Time.timeScale = value;
		}
	}

	public bool pause
	{
		// Reads Unity's global scale, so a zero Time.timeScale set anywhere also counts as paused.
		get { return Time.timeScale <= 0; }
		set
		{
			if (value) Pause();
			else Unpause();
		}
	}

	public float accelTimeScale = 1f;
	
	public float time { get { return Time.time; } }
	public float unscaledTime { get { return Time.unscaledTime; } }
	public float animationTimeScale { get { return _animationTimeScale; } set { this._animationTimeScale = value; } }
	public float deltaTime { get { return Time.deltaTime; } }
	/// <summary>
	/// accelTimeScale scales only this unscaled delta, not Unity's scaled time.
	/// </summary>
	public float unscaledDeltaTime { get { return Time.unscaledDeltaTime * accelTimeScale; } }
	public DateTime utcNow { get { return Meow.Network.DataStore.GetNowTime(); } }

	//
	// UnityCallbacks
	//
	void Awake()
	{
		beforeTimeScale = 1f;
	}

	void Update()
	{
		if (DatabaseManager.ready)
			IDatabase<UserDatabase>.inst.AccumPlayTIme((long)(deltaTime * Second2Ticks));
	}

	public void Pause()
	{
		_timeScale = 0f;
		Time.timeScale = 0f;
	}

	public void Unpause()
	{
		timeScale = beforeTimeScale;
	}

	public void TogglePauseState()
	{
		pause = !pause;
	}
}
