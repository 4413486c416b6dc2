/*
 * Breaks a thrown barrel or damages what it hits. The barrel's CharacterController reports each
 * contact. Enemies and flowers are sent BeHurt, a sideways hit destroys the barrel with an effect
 * and a sound, and a HideDoor is also told it was attacked.
 */
using UnityEngine;

public class BarrelBeThrow : MonoBehaviour {
	public GameObject breakEffectPrefab;
	public AudioClip audioClipBroken;
	public float volumeBroken = 1.0f;
	
	void OnControllerColliderHit(ControllerColliderHit _hit)
	{
		// Only a contact normal with x between 0.9 and 1.1 in size, a near-vertical wall, breaks
		// the barrel, so landing on the floor does not.
		if(_hit.gameObject.CompareTag("Enemy") || _hit.gameObject.CompareTag("EatFlower"))
		{
			_hit.gameObject.SendMessageUpwards("BeHurt", 9999, SendMessageOptions.DontRequireReceiver);
		}
		else if((_hit.normal.x > 0.9f && _hit.normal.x < 1.1f)|| (_hit.normal.x < -0.9f && _hit.normal.x > -1.1f))
		{				
			if(breakEffectPrefab)
			{
				GameObject go = Instantiate(breakEffectPrefab, transform.position, Quaternion.Euler(90,180,0)) as GameObject;
				Destroy(go ,1.0f);
			}
			
			Destroy(gameObject);
			NGUITools.PlaySound(audioClipBroken, volumeBroken);
		}
		
		// This check is separate from the chain above, so a HideDoor hit from the side both breaks
		// the barrel and gets the message.
		if(_hit.gameObject.CompareTag("HideDoor"))
		{
			_hit.gameObject.SendMessageUpwards("beAttacked", SendMessageOptions.DontRequireReceiver);
		}
	}
}
