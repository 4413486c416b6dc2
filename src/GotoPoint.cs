/*
 * Trigger that, when the Player enters, either starts a loading sequence that moves the hero to
 * m_tfTargetPos or ends the level. In the loading case it takes the hero's control with
 * GetControl. It also tells the HideMission loader to call GotoHideMission on this object on the
 * way in and ReleaseControl on the hero on the way out. Without m_bForever the collider turns off
 * after the first entry.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
[AddComponentMenu("MELBEVIA/Camera/GotoPoint")]
public class GotoPoint : MonoBehaviour {
	//====================================================================
	// Public Variable
	public GameObject m_LoadingScene; //進場Loading
	public GameObject m_PlayingScene; //  取得 PlayScene 主要是用來使用 "GameOver"
	public GameObject m_CompleteScene; //OR!!結束跑完全場,過場Loading
	public Transform m_tfTargetPos ;	// 要到的位置

	public int m_iViewToChange;
	public bool m_bForever ;	// 可否重複

				
	void Start() {
		if(GetComponent<MeshRenderer>())
		{
			GetComponent<MeshRenderer>().enabled = false;
		}
		BoxCollider col	= GetComponent<BoxCollider>();
		col.isTrigger = true;			
	}
	
	private void OnTriggerEnter( Collider _collider ) {		
		if ( _collider.CompareTag( "Player" ) )	{
			if(!m_bForever)
				GetComponent<BoxCollider>().enabled = false;
			
			PlayLoadingScene(_collider.gameObject);	// 跑腳色到定點
		}		
	}

	// 腳色到定點時 進入劇情
	public void PlayLoadingScene(GameObject _objHero)
	{
		// A loading scene takes priority over a complete scene. With neither set, the hero is
		// moved at once with no control handoff.
		if(m_LoadingScene)
		{
			_objHero.SendMessage("GetControl" , 
				transform , 
				SendMessageOptions.DontRequireReceiver );					
			HideMissionLoading theLoader = m_LoadingScene.GetComponent<HideMissionLoading>();
			theLoader.SetCallByBrinonoIn(gameObject , "GotoHideMission" , _objHero);
			theLoader.SetCallByBrinonoOut(_objHero , "ReleaseControl");
			
			theLoader.Go();
		}else if(m_CompleteScene)
		{
			Debug.Log("OVER");
			
			iTween.Stop(_objHero);
			
			_objHero.SendMessage("GetControl" , 
				transform , 
				SendMessageOptions.DontRequireReceiver );
			
					
			// The clear layer is looked up by name and skipped when absent, while GameOver is
			// still sent.
			if(GameObject.Find("HideMissionClearLayer")){
				HideMissionCount theLoader = GameObject.Find("HideMissionClearLayer").GetComponent<HideMissionCount>();
				theLoader.SetCallByBrinonoIn(gameObject , "GotoHideMission" , _objHero);
				theLoader.SetCallByBrinonoOut(_objHero , "ReleaseControl");
			}
			
			m_PlayingScene.SendMessage("GameOver"
				,SendMessageOptions.DontRequireReceiver );					
		}else{
			Debug.LogError("Haven't Set LoadingScene");
			GotoHideMission(_objHero);	// 這樣寫很危險!!會整個打爛
		}
		
	}
	
	// 進入 hiedmission 的操作
	public void GotoHideMission(GameObject _objHero)
	{
		if(null != m_tfTargetPos)
		{	
			Debug.Log("setPos");

			// The hero receives the new position as a message, and its transform is also set
			// directly.
			_objHero.SendMessage("SetPosition"
			,m_tfTargetPos.position
			,SendMessageOptions.DontRequireReceiver );
			_objHero.transform.position = m_tfTargetPos.position;
		}else{
			Debug.LogError("Have not Set TargetPos");
		}
	}
}
