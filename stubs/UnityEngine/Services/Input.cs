// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase, KeyCode and Screen: a phone screen whose one finger
// and keys the host drives. The host's calls take effect at the start of the next frame (EngineHost.Frame
// calls Input.NextFrame), so a press made between frames is "down" for exactly one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Return = 13, Escape = 27, P = 112 }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static float dpi { get { return 320f; } }
	}

	public static class Input
	{
		static Vector3 hostPosition, lastPosition;
		static bool hostPressed, pressedSince, releasedSince;
		static bool held, down, up;
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static Touch[] frameTouches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }

		/// <summary>Host: moves the pointer (screen pixels, origin bottom left) and presses or releases it.</summary>
		public static void SetMouse(Vector3 position, bool pressed)
		{
			hostPosition = position;
			if (pressed && !hostPressed) pressedSince = true;
			if (!pressed && hostPressed) releasedSince = true;
			hostPressed = pressed;
		}

		/// <summary>Host: the key goes down next frame and up the frame after.</summary>
		public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

		/// <summary>Called by EngineHost.Frame at each frame start: applies what the host did since the last frame.</summary>
		public static void NextFrame()
		{
			lastPosition = mousePosition;
			mousePosition = hostPosition;
			if (pressedSince && releasedSince)
			{
				// Both since the last frame (a quick tap): the first one now, the other next frame.
				bool pressFirst = !held;
				down = held = pressFirst;
				up = !pressFirst;
				if (pressFirst) pressedSince = false; else releasedSince = false;
			}
			else
			{
				down = pressedSince;
				up = releasedSince;
				held = hostPressed;
				pressedSince = releasedSince = false;
			}
			keysUp.Clear();
			keysUp.UnionWith(keysDown);
			keysDown.Clear();
			keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();
			// On a phone the press is also a touch, alive from the frame it begins to the frame it ends.
			if (!held && !up) frameTouches = new Touch[0];
			else
			{
				TouchPhase phase = down ? TouchPhase.Began : !held ? TouchPhase.Ended
					: mousePosition != lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
				frameTouches = new[] { new Touch { position = mousePosition, phase = phase } };
			}
		}

		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }

		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}
}
