/*
 * On alternate clicks, slides target to the origin or to x 105 over 0.2 s, and mirrors this button
 * with a negative x scale in the closed state.
 */
using UnityEngine;

public class ShowSettingLayer : MonoBehaviour {

	private bool isSelected = false;
	public GameObject target;
	
	void OnClick() {
		isSelected = !isSelected;
		if(isSelected)
		{
			TweenPosition.Begin(target, 0.2f, Vector3.zero);
			transform.localScale = new Vector3(0.5f, 0.5f, 1);
		}
		else
		{
			TweenPosition.Begin(target, 0.2f, new Vector3(105, 0, 0));
			transform.localScale = new Vector3(-0.5f, 0.5f, 1);
		}
	}
	
}
