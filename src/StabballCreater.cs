/*
 * Spawns BallPrefab at this object's position in timed groups once setActive(true) enables it. It
 * passes the freeze arrays to each ball and destroys each ball after lifeTime.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Trigger/StabballCreater")]
public class StabballCreater : MonoBehaviour 
{
	public GameObject BallPrefab;			//球预设
	
	/// <summary>
	/// Zero or less means no limit.
	/// </summary>
	public int addNum = -1;					//增加数
	public int groupNum = 1;				//组数
	public float groupInterval = 3;			//组之间间隔
	public float interval = 1;				//组内间隔
	public float startTime = 2;				//開始時間
	public float lifeTime = 5;				//存活时间
	
	public bool[] freesePosition = new bool[3];	//固定位置
	public bool[] freeseRotation = new bool[3];	//固定旋转
	
	private float startNextTime = -100;		//下次开始时间
	private int curAddedNum = 0;			//当前已创建数
	private int curGroupNum;				//当前组内剩余数
	private float curInterval;				//当前间隔
	
	private Transform selfTf;				//自己引用
	
	void Start()
	{
		enabled = false;
		selfTf = transform;
		startNextTime = Time.time;
		
		curInterval = interval;
		curGroupNum = groupNum;
	}
	
	private void addNextBall()
	{
		GameObject stabball = Instantiate(BallPrefab, selfTf.position, Quaternion.identity) as GameObject;
		// Sent with default options, so the prefab needs setFreeseP and setFreeseR receivers.
		stabball.SendMessage("setFreeseP", freesePosition);
		stabball.SendMessage("setFreeseR", freeseRotation);
		Destroy(stabball, lifeTime);
	}
	
	void Update () 
	{
		//达到增加数后停止（增加数不大于0时无限）
		if (addNum > 0 && curAddedNum >= addNum)
		{
			return;
		}
		
		//组内计数为0时更新为下一组
		if (groupNum > 0 && curGroupNum <= 0)
		{
			//下次创建时间
			curInterval = groupInterval;
			curGroupNum = groupNum;
		}
		
		// When a group runs out, the next wait is groupInterval. With groupNum 3, interval 1,
		// groupInterval 3 and startTime 2, balls appear at 2, 3, 4, 7, 8 and 9 s. With groupNum 0
		// or less, each wait is interval.
		if (startNextTime + curInterval <= Time.time)
		{
			//设置组内间隔
			curInterval = interval;
			curGroupNum -= 1;
			curAddedNum += 1;
			
			addNextBall();
			
			//下次创建时间
			startNextTime = Time.time;
		}
	}
	
	void setActive(bool isEnabled)
	{
		if (!enabled && isEnabled)
		{
			curGroupNum = groupNum;
			curInterval = startTime;
			
			startNextTime = Time.time;
			curAddedNum = 0;
		}
		
		enabled = isEnabled;
	}
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(this.gameObject.transform.position, "IconStabball.png");
	}
}
