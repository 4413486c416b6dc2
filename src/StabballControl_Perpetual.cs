/*
 * Rolls a ball back and forth over the surface it touches, between two child marker points. Every
 * 0.1 s the velocity is set along the tangent of the last contact normal in the current direction;
 * off the ground the ball falls at speed. Coming within 1.1 of the target marker in x flips the
 * direction and switches markers. setActive(true) on a disabled instance resets it to its start.
 */
using UnityEngine;

public class StabballControl_Perpetual : MonoBehaviour 
{
	public float speed = 50;									//下落速度
	public float rotateSpeed = 9;	
	
	private Vector3 startPoint;									//初始点
	
	private Vector3 velocity = Vector3.zero;			//速度
	private Vector3 normal = Vector3.zero;				//障碍物法线
	private float direction = -1;							//前进方向
	
	private float curHeight;								//当前高度
	private Transform selfTf;							//自己引用
	private CharacterController controller;					//碰撞
	
	private float startFixedSpeed = -100;
	
	private Transform movePoint01;							//固定点
	private Vector3[] movePoint = null;
	private int moveIndex = 1;
	
	public AudioClip audioClipRoll;
	public float volumeRoll = 1;
	private bool rollsoundPlaying = false;
	
	void Start()
	{
		enabled = false;
		selfTf = transform;
		controller = selfTf.GetComponent<CharacterController>();
		controller.isTrigger = true;
		
		movePoint = new Vector3[2];
		// The world positions are read once, so the markers stay fixed while the ball moves.
		movePoint[0] = transform.FindChild("MovePoint_01").position;
		movePoint[1] = transform.FindChild("MovePoint_02").position;
		
		startPoint = selfTf.position;
		curHeight = startPoint.y;
		velocity.y = -speed;
		
		startFixedSpeed = Time.time;
	}
	
	private void rollsoundLength()
	{
		rollsoundPlaying = false;
	}
	
	void Update () 
	{
		if (GameState.isPause ()) {
			return; 		
		}
		Vector3 originalPosition = selfTf.position;
		if (startFixedSpeed + 0.1f < Time.time)
		{
			// (-normal.x, normal.y) times direction is the normal turned 90 degrees: flat ground
			// (0,1,0) with direction -1 gives x = -50 and y = 0.
			velocity.y = -direction * normal.x * speed;
			velocity.x = direction * normal.y * speed; 
			startFixedSpeed = Time.time;
		}
		
		//重力控制
		if (!controller.isGrounded)
		{
			velocity.y = -speed;
		}
		
		//移动
		controller.Move(velocity* Time.deltaTime);
		
		if (!rollsoundPlaying)
		{
			rollsoundPlaying = true;
			Invoke("rollsoundLength", 6);
			NGUITools.PlaySound(audioClipRoll, volumeRoll);
		}
		
		//滚动
		if (Mathf.Abs( Vector3.Distance(selfTf.position , originalPosition)) >= 0.02f)
		{	
			// The spin direction follows the sign of the horizontal velocity.
			Vector3 rotStep = new Vector3(0, 0, -rotateSpeed * velocity.normalized.x);
			selfTf.Rotate(rotStep);
		}
		
		//确定方向
		if (Mathf.Abs(selfTf.position.x - movePoint[moveIndex].x) <= 1.1f)
		{
			direction *= -1;
			velocity.x *= -1;
			
			// moveIndex starts at 1, so MovePoint_02 is the first target, then it alternates.
			moveIndex = (moveIndex+1)%2;
		}
	}
	
	void OnControllerColliderHit(ControllerColliderHit _hit)
	{
		normal = _hit.normal;
	}
	
	void setActive(bool isEnabled)
	{
		if (!enabled && isEnabled)
		{
			selfTf.position = startPoint;
			curHeight = startPoint.y;
			velocity.y = -speed;
			direction = -1;
			moveIndex = 1;
			
			startFixedSpeed = Time.time;
		}
		
		enabled = isEnabled;
	}
}
