/*
 * Level button: clicking stores its label as the last level and as Globe.loadName, then loads the
 * LoadingMission scene, while Update keeps the caption in the stored language.
 */
using UnityEngine;

public class LeveSelect : MonoBehaviour
{	
	public TextMesh levelNameLabel;
    private float scaleX;
    private float scaleY;
    private Transform selfTransfrom;
	public string btnNameEN;
	public string btnNameCH;
	public TextMesh btnName;
	
	void Awave()
	{
		PlayerPrefs.SetInt("Lauguage",0);
	}

	void Start()
    {			
        selfTransfrom = this.transform;
        // Ratios to a 480 by 320 layout; e.g. 960 by 640 gives 2 and 2.
        scaleX = Screen.width / 480.0f;
        scaleY = Screen.height / 320.0f;
        fixScreen();
    }

    void fixScreen()
    {
    }
	
	void setLauguage(string str)
	{
		if(str.Equals("EN"))
		{
			Debug.Log("EN");
		}
		else if(str.Equals("CH"))
		{
			Debug.Log("CH");
		}
		// Stored as the int the readers use: 0 for English, 1 for Chinese.
		PlayerPrefs.SetInt("Lauguage", str.Equals("CH") ? 1 : 0);
	}
	
	void OnClick()
	{
		// The level map reads and deletes LastLevel on its next Start to put its marker back on
		// this level.
		PlayerPrefs.SetString("LastLevel", levelNameLabel.text);
		Globe.loadName = levelNameLabel.text;
		Application.LoadLevel("LoadingMission");
	}
	
	void Update()
	{
		if(btnName)
		{
			if(PlayerPrefs.GetInt("Lauguage") == 0)
			{
			btnName.text = btnNameEN;
			}
			else
			{
			btnName.text = btnNameCH;
			}
		}
	}
	
}
