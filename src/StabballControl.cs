/*
 * Rolls a ball downhill with a CharacterController. Each frame the velocity eases toward a push
 * along the horizontal part of the last ground normal, plus gravity. The ball spins about the
 * matching horizontal axis once it has moved, and chosen x/z positions and rotations are held. The
 * contact callback supplies the normal, which is zeroed off the ground or against objects not
 * tagged Ground.
 */
using UnityEngine;

public class StabballControl : MonoBehaviour 
{
	public float moveSpeed = 20;						//移动速度
	public float rotateSpeed = 4;						//旋转速度
	private float gravity = 50;							//重力
	
	private Vector3 velocity = Vector3.zero;			//运动变量
	private Vector3 rotSpeed = Vector3.zero;			//旋转变量
	private Vector3 normal;								//障碍物法线
	private CharacterController controller;				//碰撞
	private Transform selfTf;							//自己引用
	
	/// <summary>
	/// Only indices 0 (x) and 2 (z) are read; index 1 is ignored in both arrays.
	/// </summary>
	public bool[] freesePosition = new bool[3];			//固定位置用
	public bool[] freeseRotation = new bool[3];			//固定旋转用
	
	private Vector3 originalPoint;						//初始点
	
	private bool isGrounded;							//是否着地过
	
	public AudioClip audioClipGround;
	public float volumeGround = 1;
	
	public AudioClip audioClipRoll;
	public float volumeRoll = 1;
	private bool rollsoundPlaying = false;
	
	void Start()
	{
		selfTf = transform;
		originalPoint = selfTf.position;
		controller = GetComponent<CharacterController>();	//碰撞
	}
	
	void destroy()
	{
		Destroy(this.gameObject);
	}
	public void setFreeseP( bool[] p)
	{
		for( int i =0;i<3;i++)
		{
			// p needs at least three elements.
			freesePosition[i] = p[i];
		}
	}
	public void setFreeseR( bool[] p)
	{
		for( int i =0;i<3;i++)
		{
			freeseRotation[i] = p[i];
		}
	}
	
	private void rollsoundLength()
	{
		rollsoundPlaying = false;
	}
	// Update is called once per frame
	void Update () 
	{
		if (GameState.isPause ()) {
			return; 		
		}

		Vector3 originalPosition = selfTf.position;
		//根据障碍物法线方向，求出摩擦力方向
		velocity = Vector3.Lerp(velocity, new Vector3(moveSpeed * Time.deltaTime * normal.x , -gravity * Time.deltaTime, moveSpeed * Time.deltaTime * normal.z), 0.05f);
		
		//使用CharacterController的Move方法移动Stabball
		controller.Move(velocity);
		
		if (!rollsoundPlaying)
		{
			rollsoundPlaying = true;
			// Replays the roll sound every 6 s.
			Invoke("rollsoundLength", 6);
			NGUITools.PlaySound(audioClipRoll, volumeRoll);
		}
		
		//判断是否在移动，移动后开始旋转
		if (Mathf.Abs( Vector3.Distance(selfTf.position , originalPosition)) >= 0.02f)
		{	
			// The axis (normal.z, 0, -normal.x) lies across the slope; Rotate applies it in
			// degrees per frame.
			rotSpeed = Vector3.Lerp(rotSpeed, new Vector3(rotateSpeed * normal.z , 0, -rotateSpeed * normal.x), 0.05f);
			if (freeseRotation[0])
			{
				rotSpeed.x = 0;
			}
			rotSpeed.y = 0;
			if (freeseRotation[2])
			{
				rotSpeed.z = 0;
			}
			
			selfTf.Rotate(rotSpeed);
		}
		
		if (freesePosition[0])
		{
			// Holding uses the frame-start value, so a frozen axis does not drift.
			selfTf.position = new Vector3(originalPosition.x, selfTf.position.y, selfTf.position.z);
		}
		if (freesePosition[2])
		{
			selfTf.position = new Vector3(selfTf.position.x, selfTf.position.y, originalPosition.z);
		}
		
		//如果布滚到地面和物体脱离，去掉障碍物法线
		if (!controller.isGrounded) 
		{
			normal = Vector3.zero;
		}
	}

	//碰撞时判断是地面还是物体，地面和物体分用不同变量，避免弹跳效果
	void OnControllerColliderHit(ControllerColliderHit _hit)
	{	
		if (_hit.gameObject.CompareTag("Ground"))
		{
			if (!isGrounded)
			{
				// isGrounded is never cleared, so the landing sound plays once per ball.
				isGrounded = true;
				NGUITools.PlaySound(audioClipGround, volumeGround);
			}
			normal = _hit.normal;
		}else{
			normal = Vector3.zero;
		}
	}
}
