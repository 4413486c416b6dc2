/*
 * Keeps the tips layer's children hidden while the layer object itself stays active. showLayer
 * reveals the whole tree, and OnOK hides the children again.
 */
using UnityEngine;

public class ButtonEvent : MonoBehaviour {

	public GameObject tipsLayer;

	// Use this for initialization
	void Start () {
		tipsLayer.SetActiveRecursively(false);
		tipsLayer.active=true;
	}
	
	void showLayer () {
		Debug.Log("show Layer");
		tipsLayer.SetActiveRecursively(true);
	}
	
	void OnOK()
	{
		tipsLayer.SetActiveRecursively(false);
		tipsLayer.active=true;
	}
	
	void OnCancel()
	{
		
	}
	
}
