/*
 * Sends BrinonoTakeOffCar to any Player-tagged collider entering this trigger; no receiver is
 * required.
 */
using UnityEngine;

public class OutCarDetect : MonoBehaviour
{
	void OnTriggerEnter(Collider _collider)
    {
        if( _collider.gameObject.CompareTag("Player") )
        {            
            Debug.Log("out car detect");
			_collider.gameObject.SendMessage("BrinonoTakeOffCar",SendMessageOptions.DontRequireReceiver);
        }
    }	
}
