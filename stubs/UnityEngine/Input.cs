// Stand-in for Unity's UnityEngine API: Input (pointer and keys as the host sets them for the current frame)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public sealed class Input
	{
		static Vector3 s_mouse;
		static bool s_button, s_buttonDown;
		static readonly HashSet<string> s_keysDown = new HashSet<string>();

		public static Vector3 mousePosition { get { return s_mouse; } }

		/// <summary>
		/// Only button 0 is tracked here, so any other button always reads false, unlike Unity,
		/// which also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_button; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_buttonDown; }

		public static bool GetKeyDown(string name) { return name != null && s_keysDown.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key.ToString().ToLowerInvariant()); }

		internal static void SetPointer(float x, float y, bool down)
		{
			s_mouse = new Vector3(x, y, 0f);
			if (down && !s_button) s_buttonDown = true;
			s_button = down;
		}

		internal static void SetKeyDown(string name) { if (name != null) s_keysDown.Add(name.ToLowerInvariant()); }

		// one-frame input ends with the frame
		internal static void EndFrame()
		{
			s_buttonDown = false;
			s_keysDown.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			s_button = false;
			s_mouse = Vector3.zero;
		}
	}
}
