/*
 * Moves its transform toward the Target transform's world position or, when no target is set,
 * toward a stored destination. There are two modes. In Speed mode the base ProcessMove runs each
 * update until isArrive reports the remaining distance fits within one step. In Time mode each
 * update places the object on the line from startPos to the target at the timer's passed ratio.
 * The owned Timer is advanced before the base update and calls back through OnTimeOver. Its
 * playing flag is set together with processing.
 */
using UnityEngine;

namespace VelvoMex {
	/// <summary> 움직이고 움직이고 움직이고...    </summary>
	public class TargetVehicle : DirectionalVehicle, ITimer {
		public enum MoveType	{ Speed, Time };
		private const string	PROP_NAME_TIMER		= "_timer";
		private const string	PROP_NAME_TIME		= "_timer._time";
		private const string	PROP_NAME_PLAYING	= "_timer._playing";

		private const string	PROP_NAME_TARGET	= "_target";
		private const string	PROP_NAME_START_POS = "_startPosition";
		private const string	PROP_NAME_DST		= "_destination";
		private const string	PROP_NAME_MOVE_TYPE	= "_moveType";

		[SerializeField, HideInInspector]	Transform			_target				= null;
		[SerializeField, HideInInspector]	MoveType			_moveType			= MoveType.Speed;
		[SerializeField, HideInInspector]	Timer				_timer				= new Timer();
		[SerializeField, HideInInspector]	Vector3				_startPosition		= Vector3.zero;
		[SerializeField, HideInInspector]	Vector3				_destination		= Vector3.zero;


		/// <summary>
		/// Only Time mode stops when the timer ends. Speed mode judges arrival by distance, so the
		/// timer running out changes nothing there.
		/// </summary>
		public	virtual	void				OnTimeOver(int tagNum = 0)									{
			if( moveType == MoveType.Time ) {
				processing = false;
			}
		}
		public	override bool				processing					{
			// Starting or stopping movement also starts or stops the timer, so elapsed time only
			// counts while moving.
			set {	timer.playing = value;	base.processing = value;	}
		}
		/// <summary>
		/// Local position is used only with no target in Self space, matching currSpacePos. At the
		/// target itself, Vector3.Normalize returns a zero vector.
		/// </summary>
		public	override Vector3			dir							{ get {	return Vector3.Normalize(targetPos - (target == null && space == Space.Self ? this.transform.localPosition : this.transform.position));	} }
		/// <summary>
		/// In Speed mode, 0.05 left with a 0.1 step counts as arrived, so ProcessMove skips the
		/// base step.
		/// </summary>
		public	override bool				isArrive					{ get {	return moveType == MoveType.Speed ? dist <= deltaMovement.magnitude : timer.over;	} }
		public override Vector3				currSpacePos				{	
			// A target's position is in world space, so having a target forces world space. Self
			// space without a target reads and writes local position.
			get {	return (space == Space.World || target != null ? this.transform.position		: this.transform.localPosition);		}
			set {	if(space == Space.World || target != null)	this.transform.position			= value;
					else										this.transform.localPosition	= value;		}
		}

		protected				Timer				timer						{ get { return this._timer; } }
		public	virtual			Transform			target						{ get { return this._target; }					set { this._target					= value; } }
		public	virtual			Vector3				startPos					{ get { return this._startPosition; }			set { this._startPosition			= value; } }
		public	virtual			Vector3				dstPos						{ get { return this._destination; }				set { this._destination				= value; } }
		public	virtual			MoveType			moveType					{ get { return this._moveType; }				set { this._moveType				= value; } }
		public	virtual			float				time						{ get { return timer.time; }					set { timer.time					= value; } }

		public	virtual			Vector3				targetPos					{ get {	return target == null ? dstPos : target.position;		} }
		public	virtual			float				dist						{ get { return Vector3.Distance(currSpacePos, targetPos);		} }
		public	virtual			float				passedTime					{ get { return timer.passedTime; }	}
		/// <summary>
		/// Speed example: starting 10 units from the target with 4 left gives InverseLerp(10, 0, 4)
		/// = 0.6. Setting the value in Speed mode jumps straight onto the line. In Time mode
		/// setting it only moves the timer, and the next Time-mode ProcessMove applies the
		/// position.
		/// </summary>
		public	virtual			float				moveRatio					{ 
			// In Speed mode this is the share of the start-to-target distance already covered,
			// clamped to 0..1.
			get { return moveType == MoveType.Speed ? Mathf.InverseLerp(Vector3.Distance(startPos, targetPos), 0f, dist) :  timer.passedRatio;	}
			set {	switch(moveType) {
						case MoveType.Speed	: currSpacePos		= Vector3.Lerp(startPos, targetPos, value);	break;
						case MoveType.Time	: timer.passedRatio	= value;	break;
					}
				} }

		//=========================================================================================
		protected override void Awake() {
			base.Awake();
			// Registers this component so the timer's time-over call comes back to OnTimeOver.
			timer.SetOwner(this);
		}

		protected override void ProcessUpdate() {
			// The timer advances first, so anything the base update does this frame sees the new
			// elapsed time.
			timer.Update(deltaTime);
			base.ProcessUpdate();
		}

		//=========================================================================================
		protected override void ProcessMove() {
			switch(moveType) {
				case MoveType.Speed:	if(isArrive == false) base.ProcessMove();	break;

				case MoveType.Time:
					var oldPos = currSpacePos;
					// The position is recomputed from startPos each update rather than stepped, so
					// it reaches the target exactly at ratio 1 and follows a moving target.
					// totalMoveDist adds the distance actually covered.
					currSpacePos		= Vector3.Lerp(startPos, targetPos, moveRatio);
					totalMoveDist		+= Vector3.Distance( oldPos, currSpacePos );
					break;
			}

		}

		//=========================================================================================
		public virtual void StopAndReset() {
			// Reset(false) zeroes passed time and stops the timer before movement is switched off.
			timer.Reset(false);
			processing = false;
		}
		public virtual void Restart(bool useOver = false) {
			// Speed mode snaps back to startPos. Time mode needs no snap because its position
			// follows the timer's restarted ratio.
			timer.Restart(useOver);
			processing = true;

			if(this.moveType == MoveType.Speed) {
				currSpacePos = startPos;
			}
		}
		protected override void Reset() {
			base.Reset();
			// Records where the component stands as the start position when the component is
			// reset.
			startPos = currSpacePos;
		}
	}
}
