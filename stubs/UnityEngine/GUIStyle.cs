// Engine stand-in: GUIStyle, GUIStyleState, GUISkin and GUIContent of Unity's immediate-mode GUI; they only hold values (Unity is not on these machines).
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;

		internal void CopyFrom(GUIStyleState other)
		{
			background = other?.background;
			textColor = other != null ? other.textColor : Color.black;
		}
	}

	public class GUIStyle
	{
		// Assigning a state copies its values, as Unity's native styles do.
		readonly GUIStyleState m_Normal = new GUIStyleState(), m_Hover = new GUIStyleState(), m_Active = new GUIStyleState(), m_Focused = new GUIStyleState();
		readonly GUIStyleState m_OnNormal = new GUIStyleState(), m_OnHover = new GUIStyleState(), m_OnActive = new GUIStyleState(), m_OnFocused = new GUIStyleState();

		public string name = "";
		public GUIStyleState normal { get { return m_Normal; } set { m_Normal.CopyFrom(value); } }
		public GUIStyleState hover { get { return m_Hover; } set { m_Hover.CopyFrom(value); } }
		public GUIStyleState active { get { return m_Active; } set { m_Active.CopyFrom(value); } }
		public GUIStyleState focused { get { return m_Focused; } set { m_Focused.CopyFrom(value); } }
		public GUIStyleState onNormal { get { return m_OnNormal; } set { m_OnNormal.CopyFrom(value); } }
		public GUIStyleState onHover { get { return m_OnHover; } set { m_OnHover.CopyFrom(value); } }
		public GUIStyleState onActive { get { return m_OnActive; } set { m_OnActive.CopyFrom(value); } }
		public GUIStyleState onFocused { get { return m_OnFocused; } set { m_OnFocused.CopyFrom(value); } }

		public GUIStyle() { }
		/// <summary>
		/// Copies only the name and the eight states; Unity's copy also takes font, padding,
		/// margins, alignment and the other settings, which this stub lacks.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name;
			normal = other.normal; hover = other.hover; active = other.active; focused = other.focused;
			onNormal = other.onNormal; onHover = other.onHover; onActive = other.onActive; onFocused = other.onFocused;
		}

		// A style named by a string is looked up in the current skin.
		public static implicit operator GUIStyle(string str) { return GUI.skin.FindStyle(str) ?? new GUIStyle { name = str }; }

		public override string ToString() { return "GUIStyle '" + name + "'"; }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle window = new GUIStyle { name = "window" };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
		public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle scrollView = new GUIStyle { name = "scrollview" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		/// <summary>
		/// Only these seven built-in styles and customStyles are searched; Unity's skin also holds
		/// textField, toggle, scrollbars and more, so such names give null here.
		/// </summary>
		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, button, label, window, horizontalSlider, horizontalSliderThumb, scrollView })
				if (s != null && string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) return s;
			if (customStyles != null)
				foreach (GUIStyle s in customStyles)
					if (s != null && string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
	}
}
