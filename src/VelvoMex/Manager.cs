/*
 * Base class for singleton managers; on runtime initialization each manager places itself under
 * Management's transform in local space and resets its scale too.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelvoMex
{
	public abstract class Manager<T> : MonobehaviourSingleton<T> where T : Manager<T>
	{
		protected Manager() {}

		protected override void RuntimeInitialize()
		{
			base.RuntimeInitialize();

			//Managementの子オブジェクトとしてアタッチする
			transform.Reset( Management.inst.transform , resetScale: true , space: Space.Self );
		}
	}
}
