using UnityEngine;

/// <summary>
/// Crouch trigger that deals 1 damage for each listed hostile tag.
/// </summary>
public class HeroGrovelCollider : MonoBehaviour 
{
	private playerController selfTf;				//自己引用
	
	void Start() 
	{
		selfTf = transform.parent.GetComponent<playerController>();
		
		// Without a playerController on the parent the trigger is turned off, so selfTf is never
		// null below.
		if (!selfTf)
		{
			transform.GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	void OnTriggerEnter(Collider _collider)
	{
		// Untagged colliders are ignored before the tag checks.
		if( _collider.gameObject.CompareTag("Untagged") )
		{
			return;
		}
		
		if(_collider.CompareTag("SupperEnemy"))
		{	
			selfTf.DidInjury(1);   
		}else if (_collider.CompareTag("Enemy")){
			selfTf.DidInjury(1);   
		
		}else if (_collider.CompareTag("EatFlower")){
			selfTf.DidInjury(1);
		}else if(_collider.gameObject.CompareTag("BirdBody")){
			selfTf.DidInjury(1);
		}else if(_collider.gameObject.CompareTag("BirdHead")){
			selfTf.DidInjury(1);
		}else if(_collider.gameObject.CompareTag("BirdTail")){
			selfTf.DidInjury(1);
		}
	}
}
