/*
 * A click stores loadname in Globe.loadName and only then loads the scene named by sceneName.
 */
using UnityEngine;

public class ButtonCallBack : MonoBehaviour {

	public string sceneName;
	public string loadname;
	
	void OnClick()
	{			
		Globe.loadName = loadname;	
		Application.LoadLevel(sceneName);
	}
}
