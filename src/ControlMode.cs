/*
 * Shows the current control mode on a label and lets a click toggle it. Update rewrites the text
 * every frame from the PlayerPrefs values "ControlMode" and "Lauguage", where 0 picks the first
 * name and English. Because of this, a change made elsewhere shows on the next frame.
 */
using UnityEngine;

public class ControlMode : MonoBehaviour {
		
	private PlayerTouchKeys2 input;
	
	public TextMesh btnName;
	public string btnNameEN01="Manul Mode";
	public string btnNameEN02="Accel Mode";
	public string btnNameCH01=string.Empty;
	public string btnNameCH02=string.Empty;
	
	void Awake()
	{
		if(GameObject.Find("ControlIos"))
			input= GameObject.Find("ControlIos").GetComponent<PlayerTouchKeys2>();	
	}
	
	void OnClick()
	{
		if(input)
			input.setControl();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(PlayerPrefs.GetInt("ControlMode")==0)
		{
			if(btnName)
			{
				if(PlayerPrefs.GetInt("Lauguage")==0)
				{
					btnName.text=btnNameEN01;
				}
				else
				{
					btnName.text=btnNameCH01;
				}
			}
		}
		else
		{
			if(btnName)
			{
				if(PlayerPrefs.GetInt("Lauguage")==0)
				{
					btnName.text=btnNameEN02;
				}
				else
				{
					btnName.text=btnNameCH02;
				}
			}
		}
	
	}
}
