/*
 * Language toggle backed by the PlayerPrefs key Lauguage, 0 or 1. Start shows the matching logo,
 * OnClick flips the value and swaps caption and logos, and Update rewrites caption and character
 * size every frame.
 */
using UnityEngine;

public class LauguageSetting : MonoBehaviour
{
	public TextMesh btnName;
	public string btnNameEN;
	public string btnNameCH;
	
	public GameObject[] LogoSp = new GameObject[2];
	public float charaterSize = 1.0f;
	
	void Start ()
	{
		if(PlayerPrefs.GetInt("Lauguage") == 0)
		{
			// Only LogoSp[0] is checked, so LogoSp[1] must be assigned whenever it is.
			if(LogoSp[0])
			{
				LogoSp[1].active = false;
				LogoSp[0].active = true;
			}
			btnName.text = btnNameCH;
		}
		else if(PlayerPrefs.GetInt("Lauguage") == 1)
		{
			if(LogoSp[0])
			{
				LogoSp[1].active = true;
				LogoSp[0].active = false;
			}
			btnName.text = btnNameEN;
		}
	}
	
	void OnClick()
	{		
		if(PlayerPrefs.GetInt("Lauguage") == 0) 
		{
			PlayerPrefs.SetInt("Lauguage", 1);
			btnName.text = btnNameEN;
			if(LogoSp[0])
			{		
				LogoSp[1].active = true;
				LogoSp[0].active = false;
			}
		}
		else if(PlayerPrefs.GetInt("Lauguage") == 1)
		{
			PlayerPrefs.SetInt("Lauguage",0);
			btnName.text = btnNameCH;
			if(LogoSp[0])
			{
				LogoSp[1].active = false;
				LogoSp[0].active = true;
			}
		}	
	}
	
	/// <summary>
	/// Runs every frame after Start and OnClick, so its caption wins; any value but 0 takes the
	/// else branch with size 1.
	/// </summary>
	void Update()
	{
		if(btnName)
		{
			if(PlayerPrefs.GetInt("Lauguage") == 0)
			{
			btnName.text = btnNameEN;
			btnName.characterSize = charaterSize;
			}
			else
			{
			btnName.text = btnNameCH;
			btnName.characterSize = 1.0f;
			}
		}
	}
}
