/*
 * Declares callbacks for a popup's click and its cancel button.
 */
using UnityEngine;

namespace IgaworksUnityAOS
{
	internal interface IgawLiveOpsPopupUnityEventListener
	{
		void onPopupClick ();
		void onCancelPopupBtnClick ();
	}
}
