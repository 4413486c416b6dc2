/*
 * A trigger on a child of the player calls DidInjury(1) on the parent's playerController when it
 * touches a collider tagged SupperEnemy, Enemy, EatFlower, BirdBody, BirdHead or BirdTail; it
 * ignores colliders with other tags.
 */
using UnityEngine;

public class HeroGrovelCollider : MonoBehaviour 
{
	private playerController selfController;				//自己引用
	
	void Start() 
	{
		selfController = transform.parent.GetComponent<playerController>();
		
		// Without a playerController on the parent the trigger is turned off, so selfController is never
		// null below.
		if (!selfController)
		{
			transform.GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	void OnTriggerEnter(Collider _collider)
	{
		// Untagged colliders return before any tag comparison.
		if( _collider.gameObject.CompareTag("Untagged") )
		{
			return;
		}
		
		if(_collider.CompareTag("SupperEnemy"))
		{	
			selfController.DidInjury(1);   
		}else if (_collider.CompareTag("Enemy")){
			selfController.DidInjury(1);   
		
		}else if (_collider.CompareTag("EatFlower")){
			selfController.DidInjury(1);
		}else if(_collider.gameObject.CompareTag("BirdBody")){
			selfController.DidInjury(1);
		}else if(_collider.gameObject.CompareTag("BirdHead")){
			selfController.DidInjury(1);
		}else if(_collider.gameObject.CompareTag("BirdTail")){
			selfController.DidInjury(1);
		}
	}
}
