using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the main menu object as its scene holds it: the menu screens side by side, the two logos as
/// children, and blank placeholder art in every public texture, style, skin and sound field.
/// </summary>
public static class MenuScene
{
	public static readonly Type[] Screens =
	{
		typeof(MainMenuGUI), typeof(StartGameGUI), typeof(SettingGUI), typeof(HelpGUI), typeof(OperationHelp),
		typeof(AboutGUI), typeof(DesignerGUI), typeof(ConfirmGUI), typeof(InputNameGUI)
	};

	public static GameObject Build()
	{
		var menu = new GameObject("MainMenu");
		menu.SetActive(false);
		foreach (string logo in new[] { "Logo_01", "Logo_02" })
		{
			var child = new GameObject(logo);
			child.transform.parent = menu.transform;
			child.AddComponent<GUITexture>().texture = Placeholder(logo);
		}
		foreach (Type screen in Screens)
		{
			Component c = menu.AddComponent(screen);
			// Only the main menu is on when the scene opens; the others are switched on by it.
			((Behaviour)c).enabled = screen == typeof(MainMenuGUI);
		}
		// Inspector sizes of the art arrays: two slot looks, three help pages, one text per confirm question.
		StartGameGUI start = menu.GetComponent<StartGameGUI>();
		start.m_btnNotUse = new Texture2D[2];
		start.m_btnHadUse = new Texture2D[2];
		menu.GetComponent<OperationHelp>().m_PicHelp = new Texture2D[3];
		menu.GetComponent<ConfirmGUI>().m_picConfirmText = new Texture2D[3];
		// The sliders sit on the settings panel, in the panel's own coordinates.
		SettingGUI setting = menu.GetComponent<SettingGUI>();
		setting.m_rSound = new Rect(10, 10, 108, 20);
		setting.m_rMusic = new Rect(10, 34, 108, 20);
		foreach (Component c in menu.GetComponents<MonoBehaviour>()) FillPlaceholders(c);
		menu.SetActive(true);
		return menu;
	}

	/// <summary>Fills each public art field that is empty with a blank placeholder named after the field.</summary>
	public static void FillPlaceholders(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			object value = f.GetValue(c);
			if (t == typeof(Texture2D) || t == typeof(Texture)) { if (value == null) f.SetValue(c, Placeholder(f.Name)); }
			else if (t == typeof(AudioClip)) { if (value == null) f.SetValue(c, new AudioClip { name = f.Name }); }
			else if (t == typeof(GUIStyle)) f.SetValue(c, Style((GUIStyle)value, f.Name));
			else if (t == typeof(GUISkin)) { if (value == null) f.SetValue(c, Skin(f.Name)); }
			else if (t.IsArray && value is Array array)
			{
				for (int i = 0; i < array.Length; i++)
				{
					string name = f.Name + "[" + i + "]";
					object item = array.GetValue(i);
					if (t == typeof(Texture2D[]) && item == null) array.SetValue(Placeholder(name), i);
					else if (t == typeof(AudioClip[]) && item == null) array.SetValue(new AudioClip { name = name }, i);
					else if (t == typeof(GUIStyle[])) array.SetValue(Style((GUIStyle)item, name), i);
				}
			}
		}
	}

	public static Texture2D Placeholder(string name)
	{
		return new Texture2D(128, 64) { name = name };
	}

	static GUIStyle Style(GUIStyle style, string name)
	{
		style = style ?? new GUIStyle();
		style.name = name;
		foreach (PropertyInfo p in typeof(GUIStyle).GetProperties())
			if (p.PropertyType == typeof(GUIStyleState) && p.GetValue(style) is GUIStyleState state && state.background == null)
				state.background = Placeholder(p.Name == "normal" ? name : name + "." + p.Name);
		return style;
	}

	static GUISkin Skin(string name)
	{
		var skin = new GUISkin { name = name };
		foreach (FieldInfo f in typeof(GUISkin).GetFields())
			if (f.FieldType == typeof(GUIStyle)) f.SetValue(skin, Style((GUIStyle)f.GetValue(skin), name + "." + f.Name));
		return skin;
	}
}
