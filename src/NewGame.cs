/*
 * Deletes the stored player and car save-point coordinates on Awake.
 */
using UnityEngine;

public class NewGame : MonoBehaviour {

	void Awake() {
		PlayerPrefs.DeleteKey("savePointX");
		PlayerPrefs.DeleteKey("savePointY");
		PlayerPrefs.DeleteKey("savePointCarX");
		PlayerPrefs.DeleteKey("savePointCarY");
	}
}
