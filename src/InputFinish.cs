/*
 * Clicking submits the input's label text by sending OnSubmit to its event receiver.
 */
using UnityEngine;

public class InputFinish : MonoBehaviour
{
	public UIInput input;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick()
	{
		input.eventReceiver.SendMessage("OnSubmit",input.label.text);
	}
}
