using UnityEngine;

public class ReInstallTest : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown("r"))
		{
			// Reaches this object and its children only. Anything outside this hierarchy is not
			// reset.
			BroadcastMessage("ReInstanll", SendMessageOptions.DontRequireReceiver);
		}
	}
}
