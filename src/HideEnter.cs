/*
 * Plays the Rot360 animation whenever BeAttack is received.
 */
using UnityEngine;

public class HideEnter : MonoBehaviour {

	public void BeAttack()
	{
		animation.Play("Rot360");
	}
}
