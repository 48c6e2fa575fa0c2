/*
 * Chooses whether navigation is set up automatically or manually.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	public enum NavigationMode
    {
        Auto,
        Manual
    }

}
