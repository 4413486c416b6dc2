/*
 * Shows an about screen: a centred background, an about picture that springs up from the bottom
 * edge each time the component is enabled, and a top-right back button that hands control to
 * MainMenuGUI on the same GameObject.
 */
using UnityEngine;
public class AboutGUI : MonoBehaviour
{
    public Texture2D m_picMainBG = null;
    public Texture2D m_picAboutText = null;
	public GUIStyle m_btnBack = null;	
	
	private Vector2 m_v2MainBgPos = Vector2.zero;
	private Vector2 m_v2AboutPos = Vector2.zero;	
	private Vector2 m_v2BtnBackPos = Vector2.zero;
	private bool m_bShowAboutText = false;	

	void Awake()
	{
		// The back button sits 5 px in from the top and right edges; both pictures are centred by
		// their own size.
		m_v2BtnBackPos = new Vector2( Screen.width - m_btnBack.normal.background.width - 5, 5 );
		m_v2MainBgPos = new Vector2( (Screen.width - m_picMainBG.width)/2, (Screen.height - m_picMainBG.height)/2 );
		m_v2AboutPos = new Vector2( (Screen.width - m_picAboutText.width)/2, (Screen.height - m_picAboutText.height)/2 );
   	
    }


    public void OnEnable()
    {
		m_bShowAboutText = false;	
       	// The picture stays hidden until the tween's first update calls SetAboutTextPos, so it is
       	// never drawn before the tween has placed it; the target is whatever m_v2AboutPos holds
       	// now.
       	iTween.ValueTo( gameObject, iTween.Hash("from", new Vector2( m_v2AboutPos.x, Screen.height ), "to", m_v2AboutPos, "onupdate", "SetAboutTextPos", "onupdateparams", "Vector2", "time", 0.5f, "easetype", iTween.EaseType.spring ) );
   	}
	
	void OnGUI()
    {	
		GUI.Label( new Rect( m_v2MainBgPos.x, m_v2MainBgPos.y, m_picMainBG.width, m_picMainBG.height ), m_picMainBG );
		
		if(m_bShowAboutText){			
			GUI.Label( new Rect( m_v2AboutPos.x, m_v2AboutPos.y, m_picAboutText.width, m_picAboutText.height ), m_picAboutText );			
		}

		// GetKey is true on every frame Escape is held, not only the first.
		if( GUI.Button( new Rect(m_v2BtnBackPos.x, m_v2BtnBackPos.y, m_btnBack.normal.background.width, m_btnBack.normal.background.height), string.Empty, m_btnBack ) || Input.GetKey(KeyCode.Escape) )
   		{
			this.enabled = false;
			MainMenuGUI mainMenuGUI_CS = gameObject.GetComponent<MainMenuGUI>();
			mainMenuGUI_CS.enabled = true;
		}
    }	
	
	void SetAboutTextPos( Vector2 _v2 )
	{
		m_bShowAboutText = true;
		m_v2AboutPos = _v2;
	}
}
