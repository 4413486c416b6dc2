/*
 * Plays one-shot GetIn and GetOut clips, then returns to a looping Move or Standby clip after a
 * fixed 0.8-second delay.
 */
using UnityEngine;

public class BarreAnimation : MonoBehaviour
{
    // Use this for initialization
	void Start()
	{
        // Multiplies the clip's speed, so Standby ends at 0.3 times its previous speed.
        animation["Standby"].speed *= 0.3f;
		DidStandby();
	}
	
	void DidStandby()
	{
		animation.wrapMode = WrapMode.Loop;
		animation.CrossFade("Standby");
	}
	
	void DidMove()
	{
		animation.wrapMode = WrapMode.Loop;
		animation.CrossFade("Move");
	}
	
	void DidGetIn( bool _move)
	{
		animation.wrapMode = WrapMode.Once;
		animation.CrossFade("GetIn");
		
		if(_move == true){
			// Invoke finds the method by its name, so renaming DidMove or DidStandby breaks this
			// follow-up.
			Invoke("DidMove", 0.8f);
		}else{
			Invoke("DidStandby", 0.8f);
		}
	}
	
	void DidGetOut()
	{
		animation.wrapMode = WrapMode.Once;
		animation.CrossFade("GetOut");
		
		Invoke("DidStandby", 0.8f);
	}
}
