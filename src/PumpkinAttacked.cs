/*
 * Runs a pumpkin that, when BeAttack is called, disables its box collider, plays its hit animation
 * and effect, and on a hit before any reward exists schedules NewPorps 0.5 s later. NewPorps
 * spawns the reward prefab at the propStartPos child, passes puzzleIndex on when the prefab has a
 * PuzzleIndex, and tweens it up by m_fRiseUpHeight. It then brings the reward down to
 * m_fStopHeight above the start, both at z m_fPos_Z.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class PumpkinAttacked : MonoBehaviour {
	
	public GameObject effect;
	
	public GameObject m_gPorpsPre;	//刷新出来的小物件
	
	public int puzzleIndex;
	
	//物品刷出来后，物品和南瓜的位置
	public float m_fPos_Z;						//物品的z位置
	public float m_fRiseUpHeight	= 25.0f;	//物品冒出来的高度
	public float m_fStopHeight		= 2.0f;		//物品停止上升的位置
	public float m_fTime			= 0.5f;		//总时间
	
	/// <summary>
	/// Once set, later hits replay the animation and effect but schedule no further reward.
	/// </summary>
	private bool m_bHadCreated = false; //表示物品已经创建
	
	public AudioClip audioClipAddReward;
	public float volumeAddReward = 1.0f;
	
	public AudioClip audioClipBeAttacked;
	public float volumeBeAttacked = 1.0f;
	// Use this for initialization
	void Start () {
		animation["Play"].speed *= 1f;
	}
	
	
	void ReInstanll()
	{
		CancelInvoke();
		GetComponent<BoxCollider>().enabled = true;
		animation.CrossFade("Standby");
	}
	public void BeAttack()
	{
		GetComponent<BoxCollider>().enabled = false;
		animation.Play("Play");
		
		if(!m_bHadCreated)
		{
			Invoke("NewPorps", 0.5f);	
			NGUITools.PlaySound(audioClipBeAttacked, volumeBeAttacked);
		}
		
		if(effect)
		{
			GameObject go = Instantiate(effect, 
				transform.position + new Vector3(0,5,1), 
				Quaternion.Euler(90,-180,0)) 
				as GameObject;
			Destroy(go ,1.0f);
		}
		
	}
	
	//刷出飞啊飞出来的小宝箱
	void NewPorps()
	{
		NGUITools.PlaySound(audioClipAddReward, volumeAddReward);
		
		m_bHadCreated = true;
		
		Vector3 pos = transform.Find("propStartPos").position;			//物品出来的位置
		Vector3 newPos = pos + new Vector3(0.0f, m_fRiseUpHeight);		//物品要达到的最高位置
		Vector3 standbyPos = pos + new Vector3(0.0f, m_fStopHeight);	//物品要达到的停滞高度
		
		newPos.z = m_fPos_Z;
		standbyPos.z = m_fPos_Z;
		
		//分两段Move
		float timefrist 	= m_fTime*m_fRiseUpHeight/(m_fRiseUpHeight+m_fStopHeight);
		// Each leg's time scales with its distance over rise plus stop height: with 25, 2 and 0.5
		// s, the rise takes about 0.463 s and the 23-unit drop about 0.426 s.
		float timesecone	= m_fTime*(m_fRiseUpHeight - m_fStopHeight)/(m_fRiseUpHeight+m_fStopHeight);
		
		//生成物品
		GameObject go = Instantiate(m_gPorpsPre) as GameObject;
		if(go.GetComponent<PuzzleIndex>())
		{
			go.GetComponent<PuzzleIndex>().index = puzzleIndex;
		}
		go.transform.position = pos;
		
		pos.y += m_fStopHeight; //调整抛出去的物品的位置
		pos.z = m_fPos_Z;
		
		//Move
		iTween.MoveTo(go, iTween.Hash(
			"position",newPos,
			"time",timefrist,
			"easetype", iTween.EaseType.easeOutCirc));
			
		// The descent starts 0.1 s before the rise ends, so the two tweens overlap briefly.
		iTween.MoveTo(go, iTween.Hash(
			"position",standbyPos,
			"time",timesecone, 
			"easetype",iTween.EaseType.easeInSine,
			"delay",timefrist - 0.1f));
		
	}
}
