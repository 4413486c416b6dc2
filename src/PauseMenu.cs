/*
 * On click, isPauseBtn decides the direction: pause GameState, show pauseLayer, hide the
 * ControlIos object and pause music, or undo all of these.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {
	public GameObject pauseLayer;
	public bool isPauseBtn = true;
	private GameObject userInput;
	public AudioSource BGMusic;
	void Awake() {
		userInput = GameObject.Find("ControlIos");
	}
	
	void OnClick() {
		if(isPauseBtn) {
			GameState.pause();
			pauseLayer.SetActiveRecursively(true);
			userInput.SetActiveRecursively(false);
			BGMusic.Pause();
		} else {
			GameState.play();
			pauseLayer.SetActiveRecursively(false);
			userInput.SetActiveRecursively(true);
			// Music resumes only when the Music key is unset or equals 1.
			if(!PlayerPrefs.HasKey("Music") || (PlayerPrefs.GetInt("Music")==1))
			{
				BGMusic.Play();
			}
		}
	}
}
