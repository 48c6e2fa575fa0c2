using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Extensions/VR Cursor")]
	public class VRCursor : MonoBehaviour
	{


		//Creates a mouse controller to move a GameObject with a trigger collider on it to click UI elements using the VRInputModule
		
		public float xSens;
		//The sensitivity of the mouse X
		public float ySens;
		//The Sensitivity of the mouse Y
		private Collider currentCollider;
		void Update()
		{
			// Mouse pixels are scaled by xSens and ySens, then y is lowered by 1 and z is kept.
			// For example, mouse (200, 100) with both sensitivities at 0.01 gives (2, 0).
			var pos = new Vector3
			{
				x = Input.mousePosition.x * xSens,
				y = (Input.mousePosition.y * ySens) - 1,
				z = transform.position.z
			};
			transform.position = pos;
            VRInputModule.cursorPosition = transform.position;

			// Clicks go only to the last collider entered, and nothing is submitted while no
			// collider is current.
			if (Input.GetMouseButtonDown(0) && currentCollider)
				VRInputModule.PointerSubmit(currentCollider.gameObject);
		}

		void OnTriggerEnter(Collider other)
		{
			VRInputModule.PointerEnter(other.gameObject);
			currentCollider = other;

		}

		/// <summary>
		/// Any exit clears the target, even the exit of a collider other than the current one.
		/// </summary>
		void OnTriggerExit(Collider other)
		{
			VRInputModule.PointerExit(other.gameObject);
			currentCollider = null;
		}
	}
}
