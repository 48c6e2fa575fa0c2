/*
 * Subclasses put their per-frame work in ProcessUpdate, which runs after the base Update; setting
 * processing false pauses that work, as Vehicle does on arrival, and setting it true resumes it.
 */
using UnityEngine;

namespace VelvoMex {
	/// <summary> Runs ProcessUpdate every frame while processing. </summary>
	public class UpdateCycler : JMonoBehaviour {
		[SerializeField, HideInInspector]	bool	_processing		= true;

		public	virtual	bool	processing	{ get { return this._processing; }	set { this._processing = value; } }
		protected		float	deltaTime	{ get { return Time.deltaTime; } }

		protected override void Update() {
			base.Update();
			if(processing)	ProcessUpdate();
		}

		protected virtual void ProcessUpdate() { }
	}
}
