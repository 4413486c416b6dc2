/*
 * Ends the cutscene on controller when this object is clicked.
 */
using UnityEngine;

public class SkipCG : MonoBehaviour {
	public CGControl controller;
	void OnClick() {
		controller.setCGEnd();
	}
}
