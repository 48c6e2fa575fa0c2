using UnityEngine;

namespace VelvoMex {
	/// <summary>
	/// Moves every frame while processing. On arrival it stops and tells the IVehicleArrival
	/// component of its object, if there is one.
	/// </summary>
	public abstract class Vehicle : UpdateCycler {
		public	abstract	Vector3	dir				{ get; }
		public	abstract	bool	isArrive		{ get; }
		public				float	totalMoveDist	{ get; set; }

		protected override void ProcessUpdate() {
			base.ProcessUpdate();
			ProcessMove();
			if(isArrive) {
				processing = false;
				var arrival = GetComponent<IVehicleArrival>();
				if(arrival != null)
					arrival.OnVehicleArrival(this);
			}
		}

		protected abstract void ProcessMove();
	}
}
