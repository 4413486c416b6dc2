/*
 * Runs a designer credits screen that HelpGUI enables: a frame springs up from the bottom on
 * enable, and 0.5 s later a tall picture starts scrolling upward in a loop inside it. Update moves
 * the scroll position that OnGUI reads. The back button or Escape returns to HelpGUI.
 */
using UnityEngine;

public class DesignerGUI : MonoBehaviour 
{
	public Texture2D m_picMainMenuBG = null;
	public Texture2D m_picMainBG = null;
	public Texture2D m_picDesignerBG_01 = null;
	public Texture2D m_picDesignerBG_02 = null;
    public Texture2D m_picDesinger = null;
	public GUIStyle m_btnBack = null;	
	
	private float m_fDesingerMinY = -200;
	private float m_fDesingerMaxY = 155;
	private Vector2 m_v2BtnBackPos = Vector2.zero;
	private Vector2 m_v2DesingerBgPos = new Vector2(0,0);
	private float m_fTouchStartPos_Y;
	private float m_fPicDesinger_H = 155;
	private bool m_bShowDesinger = false;
	public float m_fSpeed = 45;
	
	void Awake()
	{
		m_v2BtnBackPos = new Vector2( Screen.width - m_btnBack.normal.background.width - 5, 5 );
		m_fDesingerMinY += (Screen.height - 480)/2;
		m_fDesingerMaxY += (Screen.height - 480)/2;
		m_v2DesingerBgPos = new Vector2( (Screen.width - m_picDesignerBG_02.width)/2, (Screen.height - m_picDesignerBG_02.height)/2 );
			
	}
	
	public void OnEnable()
    {
		m_bShowDesinger = false;
        iTween.ValueTo( gameObject, iTween.Hash("from", new Vector2( m_v2DesingerBgPos.x, Screen.height ), "to", m_v2DesingerBgPos, "onupdate", "SetDesignerPos", "onupdateparams", "Vector2", "time", 0.5f, "easetype", iTween.EaseType.spring ) );
		// Timed to match the 0.5 s tween, so the scrolling picture replaces the intro layers once
		// the frame has arrived.
		Invoke( "ShowDesinger", 0.5f);
    }
	
	void OnGUI()
	{				
		GUI.Label( new Rect( (Screen.width - m_picDesignerBG_01.width)/2, (Screen.height - m_picDesignerBG_01.height)/2, m_picDesignerBG_01.width, m_picDesignerBG_01.height ), m_picDesignerBG_01 );
		// Draw order matters: the scrolling picture comes first and m_picMainBG is painted over
		// it, then m_picDesignerBG_02 is drawn last of all.
		if( m_bShowDesinger ){
			GUI.Label( new Rect( (Screen.width - m_picDesinger.width)/2, m_fPicDesinger_H, m_picDesinger.width, m_picDesinger.height ), m_picDesinger );
			GUI.Label( new Rect( (Screen.width - m_picMainBG.width)/2, (Screen.height - m_picMainBG.height)/2, m_picMainBG.width, m_picMainBG.height), m_picMainBG );
		}else{
			GUI.Label( new Rect((Screen.width - m_picMainMenuBG.width)/2, (Screen.height - m_picMainMenuBG.height)/2, m_picMainMenuBG.width, m_picMainMenuBG.height), m_picMainMenuBG );
			// During the intro this backdrop follows the tweened frame's y, centred inside it by
			// half the height difference.
			GUI.Label( new Rect((Screen.width - m_picDesignerBG_01.width)/2, m_v2DesingerBgPos.y + (m_picDesignerBG_02.height - m_picDesignerBG_01.height)/2, m_picDesignerBG_01.width, m_picDesignerBG_01.height ), m_picDesignerBG_01 );
		}	
		GUI.Label( new Rect( m_v2DesingerBgPos.x, m_v2DesingerBgPos.y, m_picDesignerBG_02.width, m_picDesignerBG_02.height ), m_picDesignerBG_02 );

		if( GUI.Button( new Rect(m_v2BtnBackPos.x, m_v2BtnBackPos.y, m_btnBack.normal.background.width, m_btnBack.normal.background.height), string.Empty, m_btnBack ) || Input.GetKey(KeyCode.Escape) )
   		{
			HelpGUI helpGUI_CS = gameObject.GetComponent<HelpGUI>();
			helpGUI_CS.enabled = true;
			this.enabled = false;
		}				
	}	
	
	public void Update()
	{
		if( m_bShowDesinger ){
			// Scrolls up by m_fSpeed pixels per second. When the picture's bottom minus 80 px
			// passes above BG_01's top, it jumps back to 80 px above BG_01's bottom. Example: a
			// 320 px screen, a 300 px BG_01 and a 500 px picture restart at 230 and wrap below
			// -410, a loop of about 14 s at 45 px/s.
			m_fPicDesinger_H -= Time.deltaTime * m_fSpeed;
			if( m_fPicDesinger_H + m_picDesinger.height - 80 < (Screen.height - m_picDesignerBG_01.height)/2 ){
				m_fPicDesinger_H = (Screen.height - m_picDesignerBG_01.height)/2 + m_picDesignerBG_01.height - 80;
			}
		}
	}
	
	void SetDesignerPos( Vector2 _v2 )
	{
		m_v2DesingerBgPos = _v2;
	}	
	
	void ShowDesinger()
	{
		m_bShowDesinger = true;
		m_fPicDesinger_H = (Screen.height - m_picDesignerBG_01.height)/2 + m_picDesignerBG_01.height - 80;
	}
}
