/*
 * A serializable countdown of time seconds, advanced only when a component calls Update with its
 * own delta time. While playing, passed time grows by delta × timeScale. Crossing a whole second
 * fires onSecondsMoved. Reaching time stops the timer and calls the owner's OnTimeOver with
 * tagNum. Reset zeroes passed time and keeps or sets the playing state. Restart always resumes
 * play and can carry overflow into the next run.
 */
namespace VelvoMex
{
	using UnityEngine;
	using UnityEngine.Serialization;

	public interface ITimer {
		void OnTimeOver(int tag = 0);
	}

	[System.Serializable]
	public class Timer {
		public	const string		PROP_NAME_TIME					= "_time";
		public	const string		PROP_NAME_TIME_SCALE			= "_timeScale";
		public	const string		PROP_NAME_PLAYING				= "_playing";
		public	const string		PROP_NAME_PASSED_TIME			= "_passedTime";

		/// <summary>
		/// The owner is assigned in code through SetOwner or the property, as TargetVehicle and
		/// TimerPlayer do in Awake.
		/// </summary>
		[FormerlySerializedAs("_owner")]			[SerializeField] ITimer			_owner					= null;

		[FormerlySerializedAs("_maxTime")]			[SerializeField] float			_time					= 0f;
		[SerializeField, HideInInspector]	float				_passedTime				= 0f;
		[FormerlySerializedAs("_timeScale")]		[SerializeField] float			_timeScale				= 1f;
		[FormerlySerializedAs("_playing")]			[SerializeField] bool			_playing				= true;

		[Tooltip("1초마다 호출됨")]		[FormerlySerializedAs("onSecondsMoved")] [SerializeField] TimerEvent		onSecondsMoved			= new TimerEvent();

		public						Timer()														{ }
		public						Timer(float time)											{ this.time = time; }
		public						Timer(bool playing)											{ this.playing = playing; }
		public						Timer(ITimer owner, int tagNum = 0)							{ SetOwner(owner, tagNum); }
		public						Timer(float time, ITimer owner, int tagNum = 0)				{ this.time = time; SetOwner(owner, tagNum); }
		public						Timer(float time, bool playing, ITimer owner, int tagNum = 0) {
			Initialize(time, playing, owner, tagNum);
		}

		private	bool				timeOver						{ get { return this.passedTime >= this.time; } }

		public	ITimer				owner							{ get { return this._owner; }					set { this._owner					= value; } }
		public	int					tagNum							{ get; set; }
		/// <summary>
		/// Negative values become 0. With time 0 the timer is over at once, so the first Update
		/// while playing stops it and notifies the owner.
		/// </summary>
		public	float				time							{ get { return this._time; }					set { this._time					= Mathf.Max(0f, value); } }
		public	float				timeScale						{ get { return this._timeScale; }				set { this._timeScale				= Mathf.Max(0f, value); } }
		public	bool				playing							{ get { return this._playing; }					set { this._playing					= value; } }
		public	float				passedTime						{ get { return this._passedTime; }				private set { this._passedTime				= value; } }

		/// <summary>
		/// Passed time is not capped, so this goes negative after overshoot: time 2 with 2.1 passed
		/// gives -0.1.
		/// </summary>
		public	float				leftTime						{ get {	return this.time - this.passedTime;					} }
		public	float				passedRatio						{ get {	return Mathf.Clamp01(this.passedTime / this.time);	}
																  // Example: time 4 with a ratio of 0.25 sets passed
																  // time to 1. A ratio of 1.5 is clamped to give 4.
																  set { this.passedTime = (this.time * Mathf.Clamp01(value));	}	}
		public	bool				over							{ get {	return passedTime >= time;	} }

		public	void				Initialize(float time, bool playing, ITimer owner, int tagNum = 0) {
			Reset(time, playing);
			SetOwner(owner, tagNum);
		}
		public	void				Update(float deltaTime)										{
			if(playing == false)	return;
			float prevSec = passedTime;
			passedTime += deltaTime * timeScale;

			// Fires when the integer part changes: 0.9 to 1.1 fires once, and a jump from 0.5 to
			// 3.2 also fires only once.
			if(Mathf.FloorToInt(prevSec) != Mathf.FloorToInt(passedTime)) {
				onSecondsMoved.Invoke(this);
			}

			if(timeOver) {
				// Playing is cleared before the callback, so an owner that restarts inside
				// OnTimeOver keeps its new playing state.
				playing = false;			// 중지
				if(owner != null) {
					owner.OnTimeOver(tagNum);
				}
			}
		}
		public	void				SetOwner(ITimer owner, int tagNum = 0)						{ this.owner = owner; this.tagNum = tagNum; }
		public	void				Reset()														{ Reset(this.time); }
		public	void				Reset(float time)											{ Reset(time, this.playing); }
		public	void				Reset(bool playing)											{ Reset(this.time, playing); }
		public	void				Reset(float time, bool playing)								{
			// Time goes through the property, so negatives clamp to 0.
			this.time			= time;
			this.passedTime		= 0f;
			this.playing		= playing;
		}

		public	void				Restart(bool useOver = false)								{ Restart(this.time, useOver); }
		public	void				Restart(float time, bool useOver = false)					{
			if(useOver && timeOver) {
				// Overshoot carries over using the old time before the new one is assigned.
				// Example: time 2 with 2.3 passed starts the next run at 0.3.
				this.passedTime -= this.time;
			} else {
				this.passedTime	= 0f;
			}
			this.time		= time;
			Play();
		}

		public	void				Play()														{ this.playing = true; }
		public	void				Start()														{ Play(); }
		public	void				Stop()														{ this.playing = false; }

		public	void				AddOnSecondsMovedListner(UnityEngine.Events.UnityAction<Timer> call)	{ this.onSecondsMoved.AddListener(call); }
		public	void				RemoveOnSecondsMovedListner(UnityEngine.Events.UnityAction<Timer> call) { this.onSecondsMoved.RemoveListener(call); }
		public	void				ClearOnSecondsMovedListner(bool persistentToo) {
			this.onSecondsMoved.RemoveAllListeners();
			// RemoveAllListeners clears only listeners added in code. Inspector-set listeners are
			// silenced separately by turning their call state off.
			if(persistentToo)
				this.onSecondsMoved.SetPersistentListenersState(UnityEngine.Events.UnityEventCallState.Off);
		}

		/// <summary>
		/// A concrete non-generic subclass lets Unity serialize the event so listeners can be set
		/// in the Inspector.
		/// </summary>
		[System.Serializable] private sealed class TimerEvent : UnityEngine.Events.UnityEvent<Timer> { }
	}
}
