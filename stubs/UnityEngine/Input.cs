// Stand-in for Unity's Input, Cursor, Screen and Resolution. Press, Release, Click and MoveMouse are the
// stand-in's host API (Input's feed): what a host presses shows as "down" for that frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool anyKeyDown { get { return down.Count > 0; } }

		public static bool GetMouseButtonDown(int button)
		{
			return down.Contains(KeyCode.Mouse0 + button);
		}

		/// <summary>Host API: the key goes down now and stays held until released.</summary>
		public static void Press(KeyCode key)
		{
			if (held.Add(key))
				down.Add(key);
		}

		/// <summary>Host API: the key goes up.</summary>
		public static void Release(KeyCode key)
		{
			held.Remove(key);
		}

		/// <summary>Host API: a mouse button goes down for this frame.</summary>
		public static void Click(int button)
		{
			down.Add(KeyCode.Mouse0 + button);
		}

		/// <summary>Host API: moves the mouse to a screen position in pixels.</summary>
		public static void MoveMouse(Vector3 position)
		{
			mousePosition = position;
		}

		internal static bool IsHeld(KeyCode key)
		{
			return held.Contains(key);
		}

		internal static bool WentDown(KeyCode key)
		{
			return down.Contains(key);
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		}
	}

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; }
	}

	public struct Resolution { }

	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}
}
