// Engine stand-in: UnityEngine.Input. Keys, buttons, axes, mouse, touches and acceleration are set by the host or a test
// for the next frame; "down" and "up" compare with the frame before; while no touches are set, a held mouse button 0 is
// touch 0, as a finger on the phone (Unity is not on these machines).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<string> s_Keys = new HashSet<string>(), s_KeysBefore = new HashSet<string>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Touch[] s_Touches = new Touch[0];
		static Vector3 s_MouseBefore;

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; private set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool anyKey { get { return s_Keys.Count > 0; } }
		public static bool anyKeyDown { get { foreach (string k in s_Keys) if (!s_KeysBefore.Contains(k)) return true; return false; } }

		// Driving the stand-in: what is held from the next frame on.
		public static void SetKey(KeyCode key, bool held) { SetKey(KeyName(key), held); }
		public static void SetKey(string name, bool held) { if (held) s_Keys.Add(name.ToLowerInvariant()); else s_Keys.Remove(name.ToLowerInvariant()); }
		public static void SetButton(string name, bool held) { SetKey("button:" + name, held); }
		public static void SetAxis(string name, float value) { s_Axes[name] = value; }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetMouseButton(int button, bool held) { SetKey("mouse " + button, held); }
		public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }
		public static void SetAcceleration(Vector3 value) { acceleration = value; }

		internal static void EndFrame()
		{
			s_KeysBefore.Clear();
			s_KeysBefore.UnionWith(s_Keys);
			s_MouseBefore = mousePosition;
		}
		internal static void Reset()
		{
			s_Keys.Clear(); s_KeysBefore.Clear(); s_Axes.Clear(); s_Touches = new Touch[0];
			mousePosition = Vector3.zero; acceleration = Vector3.zero; s_MouseBefore = Vector3.zero;
		}

		static string KeyName(KeyCode key)
		{
			if (key >= KeyCode.A && key <= KeyCode.Z) return key.ToString().ToLowerInvariant();
			if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return ((int)(key - KeyCode.Alpha0)).ToString();
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2) return "mouse " + (key - KeyCode.Mouse0);
			switch (key)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
				default: return key.ToString().ToLowerInvariant();
			}
		}

		public static bool GetKey(KeyCode key) { return GetKey(KeyName(key)); }
		/// <summary>
		/// A name that is not a known key gives false here, while Unity throws ArgumentException
		/// for unknown key names.
		/// </summary>
		public static bool GetKey(string name) { return s_Keys.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }
		public static bool GetKeyDown(string name) { name = name.ToLowerInvariant(); return s_Keys.Contains(name) && !s_KeysBefore.Contains(name); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(KeyName(key)); }
		public static bool GetKeyUp(string name) { name = name.ToLowerInvariant(); return !s_Keys.Contains(name) && s_KeysBefore.Contains(name); }

		public static bool GetMouseButton(int button) { return GetKey("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp("mouse " + button); }

		// The default input settings of a new project: buttons and axes also follow their keys.
		static readonly Dictionary<string, string[]> s_ButtonKeys = new Dictionary<string, string[]>
		{
			{ "Jump", new[] { "space" } }, { "Fire1", new[] { "left ctrl", "mouse 0" } }, { "Fire2", new[] { "left alt", "mouse 1" } },
			{ "Fire3", new[] { "left shift", "mouse 2" } }, { "Horizontal", new[] { "left", "right", "a", "d" } }, { "Vertical", new[] { "up", "down", "w", "s" } }
		};
		static bool ButtonHeld(string name, HashSet<string> keys)
		{
			if (keys.Contains("button:" + name.ToLowerInvariant())) return true;
			if (s_ButtonKeys.TryGetValue(name, out string[] list)) foreach (string k in list) if (keys.Contains(k)) return true;
			return name == "Horizontal" || name == "Vertical" ? s_Axes.TryGetValue(name, out float v) && v != 0f : false;
		}
		/// <summary>
		/// An undefined button gives false here, where Unity throws ArgumentException because the
		/// button is not set up in the input settings. GetAxisRaw likewise answers 0 for an unknown
		/// axis where Unity throws.
		/// </summary>
		public static bool GetButton(string name) { return ButtonHeld(name, s_Keys); }
		public static bool GetButtonDown(string name) { return ButtonHeld(name, s_Keys) && !ButtonHeld(name, s_KeysBefore); }
		public static bool GetButtonUp(string name) { return !ButtonHeld(name, s_Keys) && ButtonHeld(name, s_KeysBefore); }

		public static float GetAxisRaw(string name)
		{
			if (s_Axes.TryGetValue(name, out float v)) return v;
			if (name == "Horizontal") return (GetKey("right") || GetKey("d") ? 1f : 0f) - (GetKey("left") || GetKey("a") ? 1f : 0f);
			if (name == "Vertical") return (GetKey("up") || GetKey("w") ? 1f : 0f) - (GetKey("down") || GetKey("s") ? 1f : 0f);
			return 0f;
		}
		/// <summary>
		/// Returns the raw value, so keys jump straight to -1, 0 or 1; Unity's GetAxis eases
		/// keyboard axes towards the target using sensitivity and gravity.
		/// </summary>
		public static float GetAxis(string name) { return GetAxisRaw(name); }

		public static int touchCount { get { return Touches().Length; } }
		public static Touch[] touches { get { return (Touch[])Touches().Clone(); } }
		public static Touch GetTouch(int index) { return Touches()[index]; }

		static Touch[] Touches()
		{
			if (s_Touches.Length > 0 || !(GetMouseButton(0) || GetMouseButtonUp(0))) return s_Touches;
			TouchPhase phase = GetMouseButtonDown(0) ? TouchPhase.Began : GetMouseButtonUp(0) ? TouchPhase.Ended : mousePosition != s_MouseBefore ? TouchPhase.Moved : TouchPhase.Stationary;
			Vector2 delta = phase == TouchPhase.Began ? Vector2.zero : (Vector2)(mousePosition - s_MouseBefore);
			return new[] { new Touch { position = mousePosition, deltaPosition = delta, deltaTime = Time.deltaTime, tapCount = 1, phase = phase } };
		}
	}
}
