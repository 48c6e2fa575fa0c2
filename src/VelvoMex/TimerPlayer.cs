/*
 * Runs its own Timer for time seconds, advanced with the cycler's deltaTime on each update. When
 * time runs out it stops processing and forwards to its own owner. It then applies the finish
 * action: nothing, deactivate, return to ObjectPoolManager, or restart with overflow kept.
 * Processing and the timer's playing flag are set together. poweredT reshapes the passed ratio
 * with interPow.
 */
using UnityEngine;

namespace VelvoMex {
	/// <summary> 주어진 시간만큼만 동작하고 자동 정지 </summary>
	public class TimerPlayer : UpdateCycler, ITimer {
		private const string	PROP_NAME_TIMER					= "_timer";
		public	const string	PROP_NAME_TIME					= "_timer._time";
		public	const string	PROP_NAME_PLAYING				= "_timer._playing";
		public	const string	PROP_NAME_INTER_POW				= "_interpolatePower";
		public	const string	PROP_NAME_FINISH_ACTION			= "_finishAction";
		public	const string	PROP_NAME_PLAY_ON_AWAKE			= "_playOnAwake";

		[SerializeField, HideInInspector]	FinishActionType		_finishAction			= FinishActionType.None;
		[SerializeField, HideInInspector]	bool					_playOnAwake			= false;

		[SerializeField, HideInInspector]	Timer					_timer					= new Timer();
		[SerializeField, HideInInspector]	float					_interpolatePower		= 1f;

		public	virtual		void			OnTimeOver(int tagNum = 0) {
			processing = false;
			if(owner != null) {
				// The inner timer's tag is ignored; the owner receives this component's own
				// tagNum.
				owner.OnTimeOver(this.tagNum);
			}

			switch(finishActionType) {
				case FinishActionType.None			: break;
				case FinishActionType.ActiveFalse	: gameObject.SetActive(false);					break;
				case FinishActionType.Destroy		: ObjectPoolManager.inst.Return(gameObject);	break;
				// This runs inside Timer.Update after playing was cleared, so the restart switches
				// play back on. Example: time 1 with 1.02 passed starts the next loop at 0.02.
				case FinishActionType.Restart		: Restart(true);								break;
			}
		}

		public	override	bool			processing {
			set { timer.playing = value;	base.processing = value; }
		}

		/// <summary> privatly used (read only) </summary>
		private	Timer					timer					{ get { return this._timer; } }

		public	virtual FinishActionType finishActionType		{ get { return _finishAction;  }			set { _finishAction = value; } }
		public	virtual			ITimer			owner					{ get; set; }
		public	virtual			int				tagNum					{ get; set; }

		public	virtual			float			time					{ get { return this.timer.time; }				set { this.timer.time					= value; } }
		public	virtual			float			passedTime				{ get { return this.timer.passedTime; }			}
		public	virtual			float			passedRatio				{ get { return this.timer.passedRatio; }		}

		/// <summary> (-1 ~ 1) 0이면 선형 보간, n이면 n제곱으로 보간 음수이면 반대방향 보간 </summary>
		public	virtual			float			interPow				{ get { return this._interpolatePower; }		set { this._interpolatePower			= value; } }

		/// <summary> T값을 interPow 제곱 처리, 음수이면 역산으로 처리. interPow가 0이면 1로 변경 </summary>
		public	virtual			float			poweredT {
			get {
				if(JUtilityExtension.IsZero(interPow)) {
					// A zero power is stored back as 1, so it stays linear afterwards. The
					// magnitude is the exponent, and whether it is positive is passed as the flag.
					interPow = 1f;
				}
				return JUtility.PoweredT(passedRatio, Mathf.Abs(interPow), 0f < interPow);
			}
		}

		public	virtual			bool			playOnAwake				{ get { return this._playOnAwake; }				set { this._playOnAwake					= value; } }

		protected override void Awake() {
			base.Awake();
			// The timer's time-over call is routed back to this component.
			timer.owner = this;
		}

		protected		override	void			OnEnable() {
			base.OnEnable();
			// This runs on every enable, not only the first.
			if(playOnAwake)		Restart();				// 타이머 [재]시작
			// A zero or negative time finishes right away instead of waiting for the first update.
			if(processing && this.time <= 0f)	OnTimeOver(0);
		}

		protected	override	void			ProcessUpdate() {
			base.ProcessUpdate();
			timer.Update(deltaTime);
		}

		public	virtual	void			SetOwner(ITimer owner, int tagNum = 0) {
			this.owner	= owner;
			this.tagNum	= tagNum;
		}

		public	virtual	void			Play() {
			processing = true;
		}
		public	virtual	void			Stop() {
			processing = false;
		}

		// processing은 원래 상태 유지
		public	virtual	void			ResetTimer()									{ ResetTimer(time); }
		public	virtual	void			ResetTimer(float maxTime)						{ ResetTimer(maxTime, processing); }
		public	virtual	void			ResetTimer(bool playing)						{ ResetTimer(time, playing); }
		public	virtual	void			ResetTimer(float maxTime, bool playing) {
			// Processing is set first because Reset(maxTime) keeps the timer's current playing
			// flag, so both end up matching.
			this.processing	= playing;
			this.timer.Reset(maxTime);
		}

		// processing은 무조건 true 설정
		public	virtual	void			Restart(bool useOverTime = false)				{ Restart(this.time, useOverTime); }
		public	virtual	void			Restart(float maxTime, bool useOverTime = false) {
			this.processing	= true;
			// Timer.Restart also plays the timer, keeping it in step with processing.
			this.timer.Restart(maxTime, useOverTime);
		}
	}
}
