/*
 * Shows a settings panel that springs up from below the screen over 0.8 seconds through iTween;
 * the sound and music sliders (0 to 100) appear only after that same delay. The back button or
 * Escape re-enables MainMenuGUI on the same GameObject and disables this component.
 */
using UnityEngine;

public class SettingGUI : MonoBehaviour {
	public Texture2D m_picMainBG;
	public Texture2D m_picSettingBG;
	public GUISkin SliderSkin;
	public GUIStyle m_btnBack;
	public Rect	m_rSound;
	public Rect	m_rMusic;

	private float m_fSoundVal	= 70;
	private float m_fMusicVal	= 70;
	
	private Vector2 m_v2BtnBackPos;
	private Vector2 m_v2SettingBgPos;

	private bool m_bShowCtrlBtn = false;

	/// <summary>
	/// Slider rectangles are set relative to the centred panel and shifted once here. They stay
	/// fixed while the tween moves the panel, which is why they stay hidden until the tween ends.
	/// </summary>
	void Awake(){
		Vector2 _v2 = new Vector2((Screen.width - m_picSettingBG.width)/2, (Screen.height - m_picSettingBG.height)/2);
		m_rMusic.x		+= _v2.x;
		m_rMusic.y		+= _v2.y;
		m_rSound.x		+= _v2.x;
		m_rSound.y		+= _v2.y;

		m_v2BtnBackPos	= new Vector2(Screen.width - m_btnBack.normal.background.width - 5, 5);
		m_v2SettingBgPos	= new Vector2((Screen.width - m_picSettingBG.width)/2f,  (Screen.height - m_picSettingBG.height)/2f);
	}
	
	// Use this for initialization
	public void OnEnable () {
		//----初始狀態
		m_bShowCtrlBtn = false;
		// Starts each enable at screen height, so the panel begins below the visible area; iTween
		// calls SetSettingBgPos every frame.
		iTween.ValueTo(gameObject, iTween.Hash( "from",	new Vector2(m_v2SettingBgPos.x, Screen.height),
			                                    "to",	m_v2SettingBgPos,
			                                    "onupdate", "SetSettingBgPos",
			                                    "onupdateparams", "Vector2",
			                                    "time", 0.8,
			                                    "easetype", "spring"
		));

		//----延遲顯示控制部分
		Invoke("SetCtrlBtnVisible", 0.8f);
	}
	
	void OnGUI(){
		//----bg
		GUI.Label(new Rect((Screen.width - m_picMainBG.width)/2, (Screen.height - m_picMainBG.height)/2, m_picMainBG.width, m_picMainBG.height), m_picMainBG);
		GUI.Label(new Rect(m_v2SettingBgPos.x, m_v2SettingBgPos.y, m_picSettingBG.width, m_picSettingBG.height), m_picSettingBG);

		if(m_bShowCtrlBtn){
			//----滑桿=======
			m_fSoundVal	= GUI.HorizontalSlider(m_rSound, 
				                               m_fSoundVal, 
				                               0, 
				                               100, 
				                               SliderSkin.horizontalSlider, 
				                               SliderSkin.horizontalSliderThumb);
			m_fMusicVal	= GUI.HorizontalSlider(m_rMusic, 
				                               m_fMusicVal, 
				                               0, 
				                               100, 
				                               SliderSkin.horizontalSlider, 
				                               SliderSkin.horizontalSliderThumb);
		}

		//---返回
		if(GUI.Button(new Rect(m_v2BtnBackPos.x, m_v2BtnBackPos.y, m_btnBack.normal.background.width, m_btnBack.normal.background.height), string.Empty, m_btnBack) || Input.GetKey(KeyCode.Escape)){
			// GetKey is true on every frame the key is held, and it works even before the sliders
			// appear.
			MainMenuGUI _menu	= GetComponent<MainMenuGUI>();
			_menu.enabled		= true;
			this.enabled		= false;
		}
	}

	//----Tween call back
	void SetSettingBgPos(Vector2 _v2){
		// Receives the tweened position; OnGUI draws the panel there on the next pass.
		m_v2SettingBgPos = _v2;
	}

	//----Invoke call back
	void SetCtrlBtnVisible(){
		m_bShowCtrlBtn = true;
	}
}
