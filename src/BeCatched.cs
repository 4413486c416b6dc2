/*
 * Carries a monster's parent object through being swallowed and spat out by the player.
 * BeCatchedCheck stores the player, its z and a hand bone, then enables this component, so Update
 * pins the parent to that bone and tilts it toward 90 degrees on the player's facing side.
 * BeThrowCheck switches to the thrown state and sets speed and spin from the direction. After 0.2
 * s, releaseFromPlayer turns the CharacterController on, and Update then applies gravity, moves
 * the parent and keeps its z fixed.
 */
using UnityEngine;

public class BeCatched : MonoBehaviour {
	CharacterController controller;
	Transform father;
	float fatherZ;
	Transform targetPoint;
	playerController player;
	bool beCatched = false;	//被人吃掉的
	bool beThrowed = false;	//被人吐出来的
	bool catchedFinish = false;
	bool throwFinish = false;
	public float throwSpeed = 10.0f;
	public float rotSpeed = 3.0f;
	Vector3 velocity = Vector3.zero;
	public Vector3 offset = Vector3.zero;
	// Use this for initialization
	void Start () {
		// Update stays off until BeCatchedCheck enables it.
		enabled = false;
		father = transform.parent;
		controller = father.GetComponent<CharacterController>();
		controller.enabled = false;
		
		if(!controller)
			Debug.Log("mutong no Controller");
	}
	
	// Update is called once per frame
	void Update () {
	
		if(beCatched)//如果吃下去了。。。
		{			
			if(!catchedFinish)
			{
				if(father.rotation.eulerAngles.z >= 269 && father.rotation.eulerAngles.z <= 271)
				{
				}
			}
			
			father.position = targetPoint.position + 
					new Vector3(offset.x*-player.playerFacing.x,offset.y,offset.z);
			
			if(!catchedFinish)
			{
				father.rotation = Quaternion.Lerp(father.rotation, 
												Quaternion.Euler(0,0,90*player.playerFacing.x),0.1f);
			}
			
		}
		else if(beThrowed)//怪物被吐出来后
		{
			father.Rotate(0,0,rotSpeed*Time.deltaTime, Space.World);
			 
			if(!controller.isGrounded)
			{
				// Vertical speed gains a downward pull of 20 units per second squared only while
				// airborne, and is zeroed on the ground.
				velocity.y -= 20.0f*Time.deltaTime;
			}
			else
			{
				velocity.y = 0.0f;
			}
		
			if(controller.enabled)
			{
				controller.Move(velocity*Time.deltaTime);
				father.position = new Vector3(father.position.x, father.position.y, fatherZ);
			}
		}
	} 
	
	//怪物被吃下
	public void BeCatchedCheck(Transform tf)
	{
		player = tf.GetComponent<playerController>();
		fatherZ = tf.position.z;
		targetPoint = tf.Find("nurbsCircle2/nurbsCircle1/master/root_con_grp/root_con/back/chest/clavicle_l/clavicleTip_l/arm_l/elbow_l/hand_l");
		
		if(!targetPoint)
			Debug.Log("no targetPoint");
		
		beCatched = true;		
		transform.tag = "Untagged";
		enabled = true;
	}
	
	//怪物被吐出来
	public void BeThrowCheck(Vector3 direction)
	{
		Invoke("releaseFromPlayer", 0.2f);
		if(direction.x > 0)
		{
			velocity.x = throwSpeed;
			// For a rightward throw the spin is negated, e.g. 3 becomes -1080 degrees per second,
			// so the roll direction follows the throw.
			rotSpeed = -rotSpeed*360;
		}
		else
		{
			velocity.x = -throwSpeed;
			rotSpeed = rotSpeed*360;
		}
		
		beCatched = false;
		beThrowed = true;
	}
	
	void releaseFromPlayer()
	{
		father.rotation = Quaternion.Euler(90,0,0);
		controller.enabled = true;
		controller.Move(targetPoint.position - father.position - new Vector3(0,0,0));
	}
}
