/*
 * Throws this object straight up and lets it fall back to its start point, throwing again interval
 * seconds after each landing. The rise and the fall use separate gravities. It stays disabled
 * until setActive(true).
 */
using UnityEngine;

public class StabballControl_throw : MonoBehaviour 
{
	public float startTime = 1;			//开始抛球时间
	public float interval = 3;			//间隔
	public float gravityUp = 30;		//上升重力
	public float gravityDown = 50;		//下降重力
	public float height = 9;			//抛球高度
	
	private float velocity;				//升降速度
	private float startNextTime = -100;	//下次启动时间
	private Vector3 originalPos;		//初始点
	
	private bool isReachToped = false;	//是否到顶点
	private Transform selfTf;			//自己引用
	private bool isThrowing;			//是否在抛球
	
	public AudioClip audioClipRot;
	public float volumeRot = 1;
	private bool rotsoundPlaying = false;
	
	void Start()
	{
		enabled = false;
		selfTf = transform;
		originalPos = selfTf.position;
	}
	
	
	void Update () 
	{
		//发射球
		if (startNextTime + interval <= Time.time && !isThrowing)
		{
			// sqrt(2*9*30) ≈ 23.2 reaches height 9 under gravityUp; the descent uses the stronger
			// gravityDown.
			velocity = Mathf.Sqrt(2*height*gravityUp);			//2gh开方
			startNextTime = -100;
			isReachToped = false;
			isThrowing = true;
			NGUITools.PlaySound(audioClipRot, volumeRot);
		}
		
		//抛球
		if (isThrowing)
		{
			//判断是否达到顶点
			if (velocity <= 0 && !isReachToped)
			{
				isReachToped = true;
			}
			
			//抛球根据向上抛或向上下抛有不同重力
			if (isReachToped)
			{
				velocity -= gravityDown * Time.deltaTime;
			}else{
				velocity -= gravityUp * Time.deltaTime;
			}
			
			//判断是否到底部
			if (velocity < 0)
			{
				if (selfTf.position.y <= originalPos.y)
				{
					// Zeroing velocity before the move below keeps the object exactly at
					// originalPos this frame.
					velocity = 0;
					selfTf.position = originalPos;
					
					startNextTime = Time.time;
					isThrowing = false;
				}
			}
			
			//移动
			selfTf.position += new Vector3(0, velocity*Time.deltaTime, 0);
		}
	}
	
	void setActive( bool isEnabled)
	{
		if (!enabled && isEnabled)
		{
			velocity = 0;
			selfTf.position = originalPos;
			isThrowing = false;
			isReachToped = false;
			// Makes the first throw due startTime after activation: startTime 1 and interval 3
			// throw at 1 s, then 3 s after each landing.
			startNextTime = Time.time - interval + startTime;
		}
		
		enabled = isEnabled;
	}
}
