// Plug-in stand-in: NGUI's widgets (UIWidget, UILabel, UISprite, UIAtlas), input field (UIInput) and checkbox (UICheckbox); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	[SerializeField] string m_Text = "";
	bool m_Selected;

	public string text
	{
		get { return m_Text; }
		set { m_Text = value ?? ""; UpdateLabel(); }
	}

	// NGUI sends OnSelect to the object touched; while selected the label shows the text with the cursor "|" after it.
	void OnSelect(bool isSelected) { m_Selected = isSelected && enabled; UpdateLabel(); }
	void OnDisable() { OnSelect(false); }
	void UpdateLabel() { if (label != null) label.text = m_Selected ? m_Text + "|" : m_Text; }

	// The host or a test calls this where the player presses Enter: functionName goes with the text to eventReceiver, or to this object.
	public void Submit()
	{
		if (!isActiveAndEnabled) return;
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		receiver.SendMessage(functionName, m_Text, SendMessageOptions.DontRequireReceiver);
	}
}

public class UICheckbox : MonoBehaviour
{
	[SerializeField] bool m_Checked;

	public bool isChecked { get { return m_Checked; } set { Set(value); } }

	public void Set(bool state) { m_Checked = state; }

	// A click on the checkbox toggles it.
	void OnClick()
	{
		if (enabled) Set(!m_Checked);
	}
}
