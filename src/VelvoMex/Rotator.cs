/*
 * Turns its transform on every cycler update by speed × deltaTime, in degrees per axis, in either
 * Self or World space. Play and Stop only set the inherited processing flag. Subclasses can
 * override speed, space, deltaRot or ProcessRotate to change how each step is computed.
 */
using UnityEngine;

namespace VelvoMex {
	/// <summary> 회전하고 회전하고... </summary>
	public class Rotator : UpdateCycler {
		public const string PROP_NAME_SPACE					= "_space";
		public const string PROP_NAME_SPEED					= "_speed";

		[SerializeField, HideInInspector]	Space					_space						= Space.Self;
		[SerializeField, HideInInspector]	Vector3					_speed						= Vector3.zero;

		public	virtual Space					space						{ get { return this._space; }						set { this._space						= value; } }
		public	virtual Vector3					speed						{ get { return this._speed; }						set { this._speed						= value; } }

		//=========================================================================================
		// Properties
		public	virtual	Vector3			deltaRot					{ get { return this.speed * deltaTime;	} }

		//=========================================================================================
		// Functions
		protected override void ProcessUpdate() {
			base.ProcessUpdate();
			// The base update runs before the rotation step.
			ProcessRotate();
		}

		//=========================================================================================
		// Methods
		protected virtual void ProcessRotate() {
			// Example: speed (90, 0, 0) with a deltaTime of 0.02 rotates 1.8 degrees around X on
			// that update.
			transform.Rotate( this.deltaRot, this.space );
		}

		public virtual void Play() {
			processing = true;
		}
		public virtual void Stop() {
			processing = false;
		}
	}
}
