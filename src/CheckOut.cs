/*
 * Hides the linked tutorial layer whenever any collider leaves this trigger.
 */
using UnityEngine;

public class CheckOut : MonoBehaviour {
	public TutorialsControl tutorialsController;
	// Use this for initialization
	void Start () {
	}
	
	void OnTriggerExit ()
	{
		if(tutorialsController)
			tutorialsController.hideLayer();
	}
}
