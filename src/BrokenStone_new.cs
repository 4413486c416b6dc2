/*
 * Makes a breakable stone that is hit through BeAttack. Each accepted hit spawns a short-lived
 * effect, advances a hit counter and schedules FinishBreak, and further hits are blocked until it
 * runs. When FinishBreak finds the counter at 2, it launches m_iNum prop prefabs from the
 * PropStartPos child on a rise-then-fall tween, disables the colliders, destroys the stone and
 * plays the break sound.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BrokenStone_new : MonoBehaviour {
	
	public int m_iNum;
	public GameObject m_gPorpsPre;
	public int puzzleIndex;
	
	public GameObject m_gBreakEffect;
	
	public float m_fRiseUpHeight = 25;//上升高度
	public float m_fStopHeight = 2;//停顿高度
	public float m_fSpeed = 1.0f;//下落速度
	public float m_fPos_Z;
	
	/// <summary>
	/// Hit counter: 0 untouched, 1 after the first hit, 2 after the second, 3 after the third.
	/// </summary>
	private int m_iState = 0;
	private bool m_bHadCreated = false;
	
	private Transform[] tForms;
	
	private bool m_bCanBreak = true;
	
	public AudioClip audioClipBroken;//砸碎石头的音效
	public float volumeBroken = 1.0f;
	// Use this for initialization
	void Start () {
		
		transform.tag = "BeAttack";
		
		tForms = new Transform[3];
		
		// Only slot 2 is filled; it holds the StandPlat child, whose collider is toggled along
		// with the stone's own.
		tForms[2] = transform.FindChild("StandPlat");
		
	}
	
	void ReInstanll(){
		
		m_bCanBreak = true;
		m_iState = 0;
		
		//碰撞体，触发，渲染属性
		tForms[2].GetComponent<BoxCollider>().enabled = true;
		GetComponent<BoxCollider>().enabled = true;
		
		gameObject.SetActiveRecursively(true);
		
	}
	
	public void BeAttack(){
		
		// Ignores hits while a scheduled FinishBreak call is still pending.
		if(!m_bCanBreak){
			return ;
		}
		
		m_bCanBreak = false;
	
		if(m_gBreakEffect){
			
			Vector3 targetPos = transform.position;
			// The effect is placed on the z = 0 plane whatever the stone's depth.
			targetPos.z = 0;
			
			GameObject effect   = Instantiate(m_gBreakEffect,targetPos,new Quaternion(0,0,0,0)) as GameObject;
			Destroy(effect,3);
		}
		
		string animationName = string.Empty;
		if(m_iState ==0){
			
			m_iState = 1;
			animationName = "first";//砸碎第一块石头
			
			Invoke("FinishBreak",1.2f);
			
		}else if(m_iState == 1){
			
			m_iState = 2;
			animationName = "second";//砸碎第二块石头
			
			Invoke("FinishBreak",0.5f);
			
		}else if(m_iState == 2){
			
			m_iState = 3;
			animationName = "third";//砸碎第三块石头
			
			Invoke("FinishBreak",0.5f);
			
		}
		
	}
	
	void FinishBreak(){
		
		// This fires after the second hit's 0.5 s delay; m_bHadCreated keeps the props from being
		// spawned twice.
		if(m_iState == 2 && !m_bHadCreated){
			NewPorps();//弹出道具
			
			if(tForms[2]){
				tForms[2].GetComponent<BoxCollider>().enabled = false;
				GetComponent<BoxCollider>().enabled = false;
			}
			Destroy(gameObject);//销毁物品
			
			//添加音效
			NGUITools.PlaySound(audioClipBroken,volumeBroken);
		}
		
		m_bCanBreak = true;
	}
	
	void NewPorps(){
		
		m_bHadCreated = true;
		
		//创建新物体
		if(m_gPorpsPre && transform.FindChild("PropStartPos")){
			
			
			Vector3 newPos =  transform.FindChild("PropStartPos").position;
			for(int i=0;i<m_iNum;i++){
				
				GameObject go = Instantiate(m_gPorpsPre,newPos,new Quaternion(0,0,0,0)) as GameObject;
				if((go.GetComponent<PuzzleIndex>()))
				{
					go.GetComponent<PuzzleIndex>().index=puzzleIndex;
				}
				// newPos carries over between iterations. With a start y of 0, a rise of 25 and a
				// stop of 2, the first prop rises to 25 and settles at -2. The second spawns at
				// -2, rises to 23 and settles at -4. Each prop ends m_fStopHeight below the
				// previous one.
				newPos.y +=  m_fRiseUpHeight;//上升高度
				newPos.z = m_fPos_Z;
				
				//动画
				iTween.MoveTo(go,iTween.Hash(
					"position",newPos,
				  	"time",m_fSpeed,
					"easetype",iTween.EaseType.easeOutCirc//上升
				  ));
				//下降动画
				newPos.y -= m_fRiseUpHeight + m_fStopHeight;
				iTween.MoveTo(go,iTween.Hash(
					"position",newPos,
				  	"time",m_fSpeed*2,
					"easetype",iTween.EaseType.easeOutCirc,//下降
					"delay",m_fSpeed
				  ));
				 
			}
		}
	}
}
