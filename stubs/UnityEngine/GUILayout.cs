// Engine stand-in: GUILayout, laying controls out in fixed rows of LineHeight pixels, top to bottom or left to right in a horizontal group (Unity is not on these machines).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUILayout
	{
		// Rows are LineHeight high; in a vertical group a control takes the group's width,
		// in a horizontal one CharWidth per character plus TextPadding. Windows keep WindowPadding at the sides and WindowTitle on top.
		public const float LineHeight = 20f, CharWidth = 7f, TextPadding = 8f, WindowPadding = 6f, WindowTitle = 20f;

		sealed class LayoutGroup
		{
			public Rect area;
			public bool horizontal, window;
			public float x, y;
		}

		static readonly Stack<LayoutGroup> s_Layouts = new Stack<LayoutGroup>();

		internal static void ResetLayout() { s_Layouts.Clear(); }

		static LayoutGroup Current
		{
			get
			{
				if (s_Layouts.Count == 0) s_Layouts.Push(new LayoutGroup { area = new Rect(0f, 0f, Screen.width, Screen.height) });
				return s_Layouts.Peek();
			}
		}

		static Rect Next(string text)
		{
			LayoutGroup g = Current;
			Rect r;
			if (g.horizontal)
			{
				float w = TextPadding + CharWidth * (text ?? "").Length;
				r = new Rect(g.x, g.y, w, LineHeight);
				g.x += w;
			}
			else
			{
				r = new Rect(g.x, g.y, g.area.width, LineHeight);
				g.y += LineHeight;
			}
			return r;
		}

		internal static void BeginWindowLayout(float width, float height)
		{
			s_Layouts.Push(new LayoutGroup { area = new Rect(WindowPadding, WindowTitle, width - 2f * WindowPadding, height - WindowTitle - WindowPadding), x = WindowPadding, y = WindowTitle, window = true });
		}

		internal static void EndWindowLayout()
		{
			while (s_Layouts.Count > 0 && !s_Layouts.Pop().window) { }
		}

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
		{
			return GUI.DoWindow(id, screenRect, func, text, GUI.skin.window, true);
		}

		public static void BeginHorizontal() { BeginHorizontal((GUIStyle)null); }
		public static void BeginHorizontal(GUIStyle style)
		{
			GUI.Sync();
			LayoutGroup parent = Current;
			s_Layouts.Push(new LayoutGroup { area = new Rect(parent.x, parent.y, parent.area.xMax - parent.x, LineHeight), horizontal = true, x = parent.x, y = parent.y });
		}

		public static void EndHorizontal()
		{
			GUI.Sync();
			if (s_Layouts.Count < 2 || !s_Layouts.Peek().horizontal) return;
			LayoutGroup g = s_Layouts.Pop(), parent = s_Layouts.Peek();
			if (parent.horizontal) parent.x = g.x;
			else parent.y += LineHeight;
		}

		public static void Label(string text)
		{
			GUI.Sync();
			GUI.Label(Next(text), text);
		}

		public static bool Button(string text)
		{
			GUI.Sync();
			return GUI.Button(Next(text), text);
		}
	}
}
