using UnityEngine;

/// <summary>
/// Shows the input's label, as typed, on the slot's name.
/// </summary>
public class InputText : MonoBehaviour
{
	public UILabel label;
	public TextMesh textmesh;
	private string lastText;
	// Use this for initialization
	void Start () {
		lastText=label.text;
	}
	
	// Update is called once per frame
	void Update () {
		// Only a change is shown, so the slot's own name stays until something is typed.
		if(label.text!=lastText)
		{
			lastText=label.text;
			textmesh.text=lastText;
		}
	}
}
