/*
 * Names controller buttons, including None, and which hand, left or right.
 */
using UnityEngine;

namespace Technie.VirtualConsole
{
	public enum ViveActionButton
	{
		Trigger,
		Grip,
		Touchpad,
		Menu,
		None,
	}


	public enum Hand
	{
		Left,
		Right,
	}
}
