/*
 * Makes a flower fly off along the HyacinthFly path when BeBlow is received; until then it leans
 * in response to DidTurn messages. The first blow also spawns m_gNewProp at the child propPos,
 * parented so it travels with the flower. When the path ends, FinishFly fades the flower out and
 * removes that prop. ReInstanll restores the position, animation, alpha and flown flag.
 */
using UnityEngine;

public class FlyHyacinth : MonoBehaviour {

	//====================================================================
	// Public Variable
	public float m_fFinishFlyTime = 25;	// 動畫結束時間
	public GameObject m_gNewProp;	// 要生的道具
	//====================================================================
	// Private Variable
	private Vector3 m_v3InitPos;	// 原始位置
	private bool m_bHadFly;
	private bool m_bHadCreated;
	
	private GameObject m_gTheCreatedProp;

	void Start () {
		
		animation["FlyUp"].speed *= 0.3f;
		m_v3InitPos = transform.position;
		animation.Stop();
	}
	
	// 讓樹再度初始化
	private void ReInstanll()
	{
		CancelInvoke();
		GetComponent<BoxCollider>().enabled = true;
		animation.Stop();
		transform.position = m_v3InitPos;
		iTween.Stop(gameObject);
		iTween.FadeTo(gameObject , 1 , 0.1f);
		m_bHadFly = false;
		if(m_gTheCreatedProp)
			Destroy(m_gTheCreatedProp);
	}
	
	// 轉向時會叫
	private void DidTurn(bool _way)
	{
		if(m_bHadFly) return;
		
		if(_way)
			animation.Play("FlyLeft");
		else
			animation.Play("FlyRight");
	}
	
	// 被attack時
	private void BeBlow()
	{
		if(m_bHadFly) return;
		m_bHadFly = true;
		
		// 生成道具
		if(!m_bHadCreated)
		{
			m_bHadCreated = true;
			Transform propPos = transform.Find("propPos");
			m_gTheCreatedProp = Instantiate(m_gNewProp, propPos.position, new Quaternion(0,0,0,0)) as GameObject;
			m_gTheCreatedProp.transform.parent = transform;
		}
		
		animation.Play("FlyUp");
		Vector3[] flyPath = iTweenPath.GetPath("HyacinthFly");
		int total = flyPath.Length;
		Vector3[] movePath = new Vector3[total+1];
		movePath[0] = transform.position;

		// The path is shifted so its first node sits on the flower's x and y. With the flower at
		// (10,5) and node 0 at (2,1), node (3,4,z) becomes (11,8,z).
		float offsetX = transform.position.x - flyPath[0].x;
		float offsetY = transform.position.y - flyPath[0].y;
		for(int i = 0 ; i < total ; ++i)
		{
			movePath[i+1] = new Vector3(flyPath[i].x+offsetX , flyPath[i].y+offsetY , flyPath[i].z);
		}
		
		// The flower's current position is node 0, so it starts from where it stands; FinishFly
		// runs after the 0.2 s delay plus m_fFinishFlyTime.
		iTween.MoveTo(gameObject , iTween.Hash("path" , movePath,
			"time" , m_fFinishFlyTime ,
			"movetopath" , false,
			"easetype" , iTween.EaseType.linear,
			"delay" , 0.2f,
			
			"oncomplete" , "FinishFly",
			"oncompletetarget" , gameObject
			));
	}
	
	private void FinishFly()
	{
		iTween.FadeTo(gameObject  , 0 , 0.1f);
		if(m_gTheCreatedProp)
			Destroy(m_gTheCreatedProp);
	}
}
