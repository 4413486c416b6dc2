/*
 * Tosses this object straight up once per activation and lands it back at its starting height
 * while animating a flip. setActive(true) on a disabled instance arms a launch. Update then
 * launches with the speed to reach height, applies gravity, switches to the fall clip at the apex,
 * and on landing plays the ground clip and disables itself. Launches alternate between two clip
 * sets, and a player stored by setPlayer gets throwUp at launch.
 */
using UnityEngine;

public class StabRotate : MonoBehaviour 
{
	
	[System.NonSerialized]
	public float height = 3;
	private float gravity = 30;							//重力
	private float rotateTime = 0.2f;					//旋转所需时间
	
	private float rotateInterval;						//间隔
	/// <summary>
	/// -100 means no launch is pending; setActive stores Time.time to arm one.
	/// </summary>
	private float startRotTime = -100;					//开始时间
	private Vector3 velocity = Vector3.zero;			//运动变量
	
	private float originalHeight;						//初始点
	
	private bool isTurned = false;						//是否翻转一次
	private bool isRotating = false;					//是否运动
	private bool isReachToped = false;					//是否到顶点
	
	private Transform selfTf;							//自己引用
	
	private GameObject player = null;					//玩家
	
	void Start() 
	{
		enabled = false;
		selfTf = transform;
		originalHeight = selfTf.position.y;
	}
	
	void Update () 
	{
		//发射抛球
		if (startRotTime + rotateInterval <= Time.time && startRotTime > 0)
		{
			// Launch speed for apex height h is sqrt(2gh): h 3 and g 30 give about 13.4.
			velocity.y = Mathf.Sqrt(2*height*gravity);			//2gh开方
			startRotTime = -100;
			isRotating = true;
			isReachToped = false;
			
			//计算动画用的再生速度
			float totalTime = 2 * height / velocity.y;
			float scale = animation["act_turnstabToss1"].clip.length / totalTime;
			animation["act_turnstabToss1"].speed = scale;
			animation["act_turnstabToss2"].speed = scale;
			animation["act_turnstabFall1"].speed = scale;
			animation["act_turnstabFall2"].speed = scale;
			animation["act_turnstabGround1"].speed = scale;
			animation["act_turnstabGround2"].speed = scale;
			
			//播放动画
			if (isTurned)
			{
				// isTurned flips on each launch and also selects Fall1/Ground1 after Toss1 and
				// Fall2/Ground2 after Toss2.
				isTurned = false;
				animation.Play("act_turnstabToss2");
			}else{
				isTurned = true;
				animation.Play("act_turnstabToss1");
			}
			
			//发射主角
			if (player)
			{
				player.SendMessage("throwUp", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		//抛球
		if (isRotating)
		{
			velocity.y -= gravity * Time.deltaTime;
			
			//播放下降动画
			if (velocity.y <= 0 && !isReachToped)
			{
				isReachToped = true;
				if (isTurned)
				{
					animation.Play("act_turnstabFall1");
				}else{
					animation.Play("act_turnstabFall2");
				}
			}
		}
		
		//移动
		selfTf.position += velocity * Time.deltaTime;
		
		//判断是否已经下落到底部
		if (selfTf.position.y <= originalHeight && velocity.y < 0)
		{
			velocity.y = 0;
			// Snapping to originalHeight removes the overshoot from the last step.
			selfTf.position = new Vector3(selfTf.position.x, originalHeight, selfTf.position.z);
			isRotating = false;
			
			//播放着地动画
			if (isTurned)
			{
				animation.Play("act_turnstabGround1");
			}else{
				animation.Play("act_turnstabGround2");
			}
			
			this.enabled = false;
		}
	}
	
	public void setActive( bool isEnabled)
	{
		// Only a change from disabled to enabled arms a launch, so setActive(true) in mid-flight
		// does not restart the toss.
		if (!enabled && isEnabled)
		{
			startRotTime = Time.time;
		}
		
		enabled = isEnabled;
		
		if (!enabled)
		{
			animation.Play("act_turnstabStop");
			selfTf.position = new Vector3(selfTf.position.x, originalHeight, selfTf.position.z);
			isRotating = false;
			startRotTime = -100;
			isTurned = false;
			velocity.y = 0;
			isReachToped = false;
		}
	}
	
	private void setPlayer(GameObject pl)
	{
		player = pl;
	}
	
	private void releasePlayer()
	{
		player = null;
	}
}
