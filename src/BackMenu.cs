/*
 * Hides the pause layer at start. A click pauses through GameState and shows the layer with all
 * its children.
 */
using UnityEngine;

public class BackMenu : MonoBehaviour {
	
	public GameObject pauseLayer;

	// Use this for initialization
	void Start () {
	
		pauseLayer.SetActiveRecursively(false);
	}
	
	void OnClick()
	{
		GameState.pause();
		pauseLayer.SetActiveRecursively(true);
	}
	 
}
