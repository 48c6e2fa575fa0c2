/*
 * Jitters a transform's local position. An interval timer repeatedly picks a new random target
 * inside a cube of half-width shakeBoundary around the parent's origin, and each frame the
 * position eases toward that target. Awake arms the timer with this object as its owner and the
 * ShakeItvTimer tag, so expirations come back through OnTimeOver, while Update must keep advancing
 * the timer for new targets to appear.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelvoMex.Legacy
{
	public class LocalPositionShaker : JMonoBehaviour, ITimer
	{
		private enum TimerType
		{
			ShakeTimeTimer,
			ShakeItvTimer,
			Cnt
		}

		[SerializeField]
		private	float		_shakeInterval	= 0.05f;
		private	Timer		_shakeItvTimer	= new Timer();
		[SerializeField]
		private	float		_shakeBoundary	= 1f;
		[SerializeField]
		private	float		_smoothing		= 10f;

		private Timer	shakeItvTimer{ get{ return _shakeItvTimer; } }
		private Vector3	targetLocalPos{ get; set; }

		public float	shakeItv		{ get{ return shakeItvTimer.time; } set{ _shakeInterval = value; shakeItvTimer.time = value; } }
		public float	shakeBoundary	{ get{ return _shakeBoundary; } set{ _shakeBoundary = value; } }
		public float	smoothing		{ get{ return _smoothing; } set{ _smoothing = value; } }

		public virtual void OnTimeOver(int tagNum)
		{
			switch( (TimerType)tagNum )
			{
			case TimerType.ShakeTimeTimer:
				targetLocalPos = Vector3.zero;
				shakeItvTimer.Reset( false );
				break;
			case TimerType.ShakeItvTimer:
				// Each component is drawn between -shakeBoundary and shakeBoundary, measured from
				// the parent's origin rather than from where the object started; with 1 every axis
				// falls within [-1, 1].
				targetLocalPos = new Vector3( Random.Range( -shakeBoundary , shakeBoundary ) ,
													Random.Range( -shakeBoundary , shakeBoundary ) ,
													Random.Range( -shakeBoundary , shakeBoundary ) );
				shakeItvTimer.Restart( true );
				break;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			shakeItvTimer.Initialize( _shakeInterval , true , owner: this , tagNum: (int)TimerType.ShakeItvTimer );
		}

		public virtual void Init(float maxTime, float shakeItv, float shakeBoundary, float smoothing, bool playing, UpdateCycle updateCycle = UpdateCycle.Update, bool ignoreTimeScale = false, ITimer owner = null, int tagNum = 0)
		{
			this.shakeItv		= shakeItv;
			this.shakeBoundary	= shakeBoundary;
			this.smoothing		= smoothing;
		}

		protected override void Update()
		{
			base.Update();
			shakeItvTimer.Update( Time.deltaTime );
			// The lerp factor is smoothing * deltaTime: with 10 and 0.016 s the position covers
			// 16% of the remaining gap this frame, and once the product reaches 1 (for example,
			// 0.1 s at 10) Vector3.Lerp clamps it and the position snaps to the target.
			transform.localPosition = Vector3.Lerp( transform.localPosition , targetLocalPos , smoothing * Time.deltaTime );
		}
		
		protected virtual bool SynchronizeShakeInterval()
		{
			// Compares the timer's length with the serialized field exactly; when the field has
			// been changed without going through shakeItv, the new value is pushed into the timer
			// and true is returned.
			if( shakeItv == _shakeInterval )
				return false;

			shakeItv = _shakeInterval;
			return true;
		}
	}
}
