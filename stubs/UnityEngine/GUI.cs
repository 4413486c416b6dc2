// Engine stand-in: the immediate-mode GUI (GUI and the state GUILayout shares); nothing is drawn, each frame keeps the list of controls drawn (Unity is not on these machines).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public sealed class DrawnControl
		{
			public string Kind { get; internal set; }
			public Rect Rect { get; internal set; }
			public string Text { get; internal set; }
			public string Style { get; internal set; }
			public string Texture { get; internal set; }
			public Color Color { get; internal set; }
			public string Name { get { return Texture ?? Style; } }

			public override string ToString()
			{
				var sb = new StringBuilder(Kind);
				if (!string.IsNullOrEmpty(Text)) sb.Append(" \"").Append(Text).Append('"');
				sb.Append(" (").Append(N(Rect.x)).Append(',').Append(N(Rect.y)).Append(',').Append(N(Rect.width)).Append(',').Append(N(Rect.height)).Append(')');
				if (!string.IsNullOrEmpty(Style)) sb.Append(" style=").Append(Style);
				if (!string.IsNullOrEmpty(Texture)) sb.Append(" texture=").Append(Texture);
				if (Color != Color.white) sb.Append(" color=(").Append(N(Color.r)).Append(',').Append(N(Color.g)).Append(',').Append(N(Color.b)).Append(',').Append(N(Color.a)).Append(')');
				return sb.ToString();
			}

			static string N(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }
		}

		struct Group
		{
			public Vector2 offset;
			public Rect clip;
		}

		static readonly Rect s_NoClip = new Rect(-1e6f, -1e6f, 2e6f, 2e6f);
		static List<DrawnControl> s_Current = new List<DrawnControl>();
		static List<DrawnControl> s_Last = new List<DrawnControl>();
		static readonly Stack<Group> s_Groups = new Stack<Group>();
		static readonly GUISkin s_DefaultSkin = new GUISkin { name = "DefaultSkin" };
		static GUISkin s_Skin;
		static Color s_Color = Color.white;
		static bool s_MouseUsed, s_Fresh = true;
		static MonoBehaviour s_Script;
		// The button the mouse went down on (its script and its order among that script's buttons): only it can be clicked.
		static MonoBehaviour s_HotScript;
		static int s_HotButton = -1, s_ButtonIndex;
		static int? s_DragWindow;
		static Vector2 s_DragGrab;
		static int s_WindowId;
		static Rect s_WindowRect;

		// The controls drawn on the last completed frame, in drawing order (screen rects, top-left origin).
		public static IReadOnlyList<DrawnControl> LastFrame { get { return s_Last; } }

		public static string DescribeLastFrame()
		{
			var sb = new StringBuilder();
			foreach (DrawnControl c in s_Last) sb.Append(c).Append('\n');
			return sb.ToString();
		}

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Register()
		{
			Engine.s_OnGUIBegin += BeginFrame;
			Engine.s_OnGUIEnd += EndFrame;
			Engine.s_OnReset += ResetAll;
		}

		static void BeginFrame()
		{
			s_Current = new List<DrawnControl>();
			s_MouseUsed = false;
			s_Fresh = true;
			if (Input.GetMouseButtonDown(0)) { s_HotScript = null; s_HotButton = -1; }
		}

		static void EndFrame()
		{
			s_Last = s_Current;
			s_Current = new List<DrawnControl>();
		}

		static void ResetAll()
		{
			s_Current = new List<DrawnControl>();
			s_Last = new List<DrawnControl>();
			s_MouseUsed = false;
			s_Fresh = true;
			s_DragWindow = null;
			s_HotScript = null;
			Sync();
		}

		// Each script's OnGUI starts with the default skin, white colour and no open groups or layouts.
		internal static void Sync()
		{
			if (!s_Fresh && s_Script == Engine.s_CurrentGUI) return;
			s_Fresh = false;
			s_Script = Engine.s_CurrentGUI;
			s_ButtonIndex = 0;
			s_Skin = null;
			s_Color = Color.white;
			s_Groups.Clear();
			GUILayout.ResetLayout();
		}

		public static GUISkin skin { get { Sync(); return s_Skin ?? s_DefaultSkin; } set { Sync(); s_Skin = value; } }
		public static Color color { get { Sync(); return s_Color; } set { Sync(); s_Color = value; } }

		// The depth is kept by the script whose OnGUI sets it, and orders the next frame's OnGUI calls (lower first).
		public static int depth
		{
			get { return Engine.s_CurrentGUI != null ? Engine.s_CurrentGUI.m_GUIDepth : 0; }
			set { if (Engine.s_CurrentGUI != null) Engine.s_CurrentGUI.m_GUIDepth = value; }
		}

		// ---- coordinates and input ----

		static Group Top { get { return s_Groups.Count > 0 ? s_Groups.Peek() : new Group { offset = Vector2.zero, clip = s_NoClip }; } }

		internal static Rect ToScreen(Rect r)
		{
			Vector2 o = Top.offset;
			return new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
		}

		internal static Vector2 MouseGUI { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }

		static bool Inside(Rect screenRect)
		{
			Vector2 m = MouseGUI;
			return screenRect.Contains(m) && Top.clip.Contains(m);
		}

		// The first control in drawing order under a pressed or released mouse uses the click up.
		internal static bool Take(Rect screenRect)
		{
			if (s_MouseUsed || !(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) || !Inside(screenRect)) return false;
			s_MouseUsed = true;
			return true;
		}

		internal static void Record(string kind, Rect screenRect, string text, GUIStyle style, Texture texture)
		{
			if (texture == null && style != null) texture = style.normal.background;
			s_Current.Add(new DrawnControl { Kind = kind, Rect = screenRect, Text = text, Style = style?.name, Texture = texture ? texture.name : null, Color = s_Color });
		}

		static void PushGroup(Rect screenRect, Vector2 offset)
		{
			Rect c = Top.clip;
			float x = Mathf.Max(c.x, screenRect.x), y = Mathf.Max(c.y, screenRect.y);
			Rect clip = new Rect(x, y, Mathf.Min(c.xMax, screenRect.xMax) - x, Mathf.Min(c.yMax, screenRect.yMax) - y);
			s_Groups.Push(new Group { offset = offset, clip = clip });
		}

		static void PopGroup() { if (s_Groups.Count > 0) s_Groups.Pop(); }

		// ---- controls ----

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Sync(); Record("Label", ToScreen(position), content?.text, style, content?.image); }

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, Texture image) { Box(position, new GUIContent(image), skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, new GUIContent(image), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Sync(); Record("Box", ToScreen(position), content?.text, style, content?.image); }

		public static void DrawTexture(Rect position, Texture image) { Sync(); Record("DrawTexture", ToScreen(position), null, null, image); }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Sync();
			Rect r = ToScreen(position);
			Record("Button", r, content?.text, style, content?.image);
			int id = s_ButtonIndex++;
			if (!Take(r)) return false;
			if (Input.GetMouseButtonDown(0)) { s_HotScript = s_Script; s_HotButton = id; }
			return Input.GetMouseButtonUp(0) && ReferenceEquals(s_HotScript, s_Script) && s_HotButton == id;
		}

		public static bool RepeatButton(Rect position, string text) { return RepeatButton(position, new GUIContent(text), skin.button); }
		public static bool RepeatButton(Rect position, Texture image) { return RepeatButton(position, new GUIContent(image), skin.button); }
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return RepeatButton(position, new GUIContent(text), style); }
		public static bool RepeatButton(Rect position, Texture image, GUIStyle style) { return RepeatButton(position, new GUIContent(image), style); }
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style)
		{
			Sync();
			Rect r = ToScreen(position);
			Record("RepeatButton", r, content?.text, style, content?.image);
			return Take(r) && Input.GetMouseButton(0);
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return HorizontalSlider(position, value, leftValue, rightValue, skin.horizontalSlider, skin.horizontalSliderThumb);
		}
		// While the mouse is held inside, the value follows the mouse x between the ends.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			Sync();
			Rect r = ToScreen(position);
			if (Take(r) && Input.GetMouseButton(0) && r.width > 0f)
				value = Mathf.Lerp(leftValue, rightValue, (MouseGUI.x - r.x) / r.width);
			// The thumb style is never used or recorded here, while Unity draws the slider's thumb
			// with it.
			Record("Slider", r, value.ToString("0.##", CultureInfo.InvariantCulture), slider, null);
			return value;
		}

		// ---- scroll views and windows ----

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return BeginScrollView(position, scrollPosition, viewRect, false, false);
		}
		// The scroll position is kept inside the content; controls inside are placed at position - scrollPosition and clipped to position.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			// alwaysShowHorizontal and alwaysShowVertical are ignored and no scrollbars are
			// recorded, whereas Unity draws scrollbars when they are asked for or when the content
			// is larger than the view.
			Sync();
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(viewRect.width - position.width, 0f));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(viewRect.height - position.height, 0f));
			Rect r = ToScreen(position);
			Record("ScrollView", r, null, skin.scrollView, null);
			PushGroup(r, new Vector2(r.x - scrollPosition.x - viewRect.x, r.y - scrollPosition.y - viewRect.y));
			return scrollPosition;
		}

		public static void EndScrollView() { Sync(); PopGroup(); }

		// Controls inside a window are placed relative to it; a click on the window's empty part stays with the window.
		internal static Rect DoWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style, bool layout)
		{
			Sync();
			Rect r = ToScreen(clientRect);
			Record("Window", r, text, style, null);
			int outerId = s_WindowId;
			Rect outerRect = s_WindowRect;
			s_WindowId = id;
			s_WindowRect = r;
			PushGroup(r, r.position);
			if (layout) GUILayout.BeginWindowLayout(clientRect.width, clientRect.height);
			try { func?.Invoke(id); }
			finally
			{
				if (layout) GUILayout.EndWindowLayout();
				Take(r);
				PopGroup();
				s_WindowId = outerId;
				s_WindowRect = outerRect;
			}
			if (s_DragWindow == id)
			{
				if (Input.GetMouseButton(0)) clientRect.position = MouseGUI - s_DragGrab - (r.position - clientRect.position);
				else s_DragWindow = null;
			}
			return clientRect;
		}

		// Pressing inside the given part of the window (relative to it) starts dragging the window until release.
		public static void DragWindow(Rect position)
		{
			Sync();
			Rect r = ToScreen(position);
			if (s_DragWindow != s_WindowId && Input.GetMouseButtonDown(0) && Take(r))
			{
				s_DragWindow = s_WindowId;
				s_DragGrab = MouseGUI - s_WindowRect.position;
			}
		}
	}
}
