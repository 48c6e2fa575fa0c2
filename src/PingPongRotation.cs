/*
 * Swings the object back and forth around its local Z axis. On each cycler update it advances a
 * phase angle by cyclePerSec × 360 degrees per second. It then sets the Z Euler angle to the
 * radius value times the sine of that phase.
 */
using UnityEngine;

public class PingPongRotation : VelvoMex.UpdateCycler {
	public const string PROP_NAME_RADIUS				= "_radius";
	public const string PROP_NAME_CYCLE_PER_SEC	= "_cyclePerSecond";

	[SerializeField, HideInInspector] float _radius				= 0.1f;
	[SerializeField, HideInInspector] float _cyclePerSecond			= 0.5f;

	public					float					radius						{ get { return this._radius; }					set { this._radius					= value; } }
	public					float					cyclePerSec				{ get { return this._cyclePerSecond; }			set { this._cyclePerSecond			= value; } }

	public	float	angle	{ get; set; }

	protected override void ProcessUpdate() {
		base.ProcessUpdate();

		// With cyclePerSec 0.5 the phase gains 180 degrees per second, so one full swing takes 2
		// seconds.
		this.angle += this.cyclePerSec * 360f * this.deltaTime;
		this.transform.localEulerAngles = new Vector3(0f, 0f, this.radius * Mathf.Sin(this.angle * Mathf.Deg2Rad));
	}

	//=========================================================================================
	// Methods
	public void ResetAngle() {
		this.angle = 0f;
	}
}
