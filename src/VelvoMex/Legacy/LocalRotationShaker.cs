/*
 * Wobbles a transform's local rotation about its Z axis. An interval timer, armed in Awake with
 * this object as its owner, calls OnTimeOver, which picks a random Z angle and restarts the timer,
 * and Update eases the rotation toward that angle every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelvoMex.Legacy
{
	public class LocalRotationShaker : JMonoBehaviour, ITimer
	{
		private enum TimerType
		{
			ShakeTimeTimer,
			ShakeItvTimer,
			Cnt
		}

		[SerializeField]
		private	Axis		_axis			= Axis.Z;
		[SerializeField]
		private	float		_shakeInterval	= 0.05f;
		private	Timer		_shakeItvTimer	= new Timer();
		[SerializeField]
		private	float		_shakeBoundary	= 1f;
		[SerializeField]
		private	float		_smoothing		= 10f;

		private Timer	shakeItvTimer{ get{ return _shakeItvTimer; } }
		private Vector3	targetLocalRot{ get; set; }
		private Axis	axis{ get{ return _axis; } set{ _axis = value; } }

		/// <summary>
		/// Reading returns the timer's current length rather than the serialized field, and writing
		/// updates both so that they stay equal.
		/// </summary>
		public float	shakeItv		{ get{ return shakeItvTimer.time; } set{ _shakeInterval = value; shakeItvTimer.time = value; } }
		public float	shakeBoundary	{ get{ return _shakeBoundary; } set{ _shakeBoundary = value; } }
		public float	smoothing		{ get{ return _smoothing; } set{ _smoothing = value; } }

		public virtual void OnTimeOver(int tagNum)
		{
			switch( (TimerType)tagNum )
			{
			case TimerType.ShakeTimeTimer:
				targetLocalRot = Vector3.zero;
				shakeItvTimer.Reset( false );
				break;
			case TimerType.ShakeItvTimer:
				// Only the Z Euler component varies, in degrees, measured from zero rather than
				// from the starting rotation; with shakeBoundary 1 the tilt lies between -1 and 1
				// degree.
				targetLocalRot = new Vector3( 0f , 0f , Random.Range( -shakeBoundary , shakeBoundary ) );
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
			// Quaternion.Lerp clamps smoothing * deltaTime to 1, so a long frame snaps straight to
			// the target; with 10 and 0.016 s the rotation moves 16% of the way.
			transform.localRotation = Quaternion.Lerp( transform.localRotation , Quaternion.Euler(targetLocalRot) , smoothing * Time.deltaTime );
		}
	}
}
