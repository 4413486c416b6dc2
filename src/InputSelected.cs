/*
 * Clicking activates the input layer together with all its children.
 */
using UnityEngine;

public class InputSelected : MonoBehaviour
{
	public GameObject InputLayer;

	void OnClick()
	{
		InputLayer.SetActiveRecursively(true);
	}
}
