/*
 * Holds a position and rotation pair, read from a Transform in world or local space. The static
 * Lerp returns a new blend, using a linear lerp for position and Slerp for rotation. The instance
 * Lerp instead moves a Transform's world position and rotation a fraction t toward this value.
 */
using UnityEngine;

namespace VelvoMex {
	/// <summary> transform position and rotation data struct. </summary>
	[System.Serializable] public struct PosRot {
		public Vector3		position;
		public Quaternion	rotation;

		public PosRot(Vector3 pos, Quaternion rot)		{ this.position = pos; this.rotation = rot; }
		public PosRot(Transform trans, Space space)		: this((space == Space.World ? trans.position : trans.localPosition), (space == Space.World ? trans.rotation : trans.localRotation)) { }
		public static PosRot Lerp(PosRot start, PosRot target, float t) {
			return new PosRot( Vector3.Lerp(start.position, target.position, t), Quaternion.Slerp(start.rotation, target.rotation, t) );
		}
		public static PosRot Lerp(Transform start, Transform target, Space space, float t) {
			return Lerp(new PosRot(start, space), new PosRot(target, space), t);
		}
		public void Lerp(Transform trans, float t) {
			// This writes world position and rotation whatever space the value was read in.
			trans.position	= Vector3.Lerp(trans.position, this.position, t);
			trans.rotation	= Quaternion.Lerp(trans.rotation, this.rotation, t);
		}
	}
}
