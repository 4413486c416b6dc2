/*
 * Runs the help menu: on enable the panel springs up from the bottom, then after 0.5 s the help
 * and designer buttons slide in from opposite sides while the more-game button follows the help
 * button's x. All buttons, the back button and Escape stay inactive until that delayed tween first
 * updates. Help or designer enables OperationHelp or DesignerGUI on the same GameObject and
 * disables this one; back returns to MainMenuGUI.
 */
using UnityEngine;
public class HelpGUI : MonoBehaviour
{
    public Texture2D m_picMainBG = null;
    public Texture2D m_picHelpBG = null;
	public GUIStyle m_btnHelp = null;	
	public GUIStyle m_btnDesigner = null;
	public GUIStyle m_btnMoreGame = null;
	public GUIStyle m_btnBack = null;	

    /// <summary>
    /// The y values set in the Inspector are offsets below the help panel's top. Awake replaces x
    /// with a centred value and adds the panel's y.
    /// </summary>
    public Vector2 m_v2btnHelpPos = new Vector2(0, 124);
    public Vector2 m_v2btnDesignerPos = new Vector2(0, 214);
    public Vector2 m_v2btnMoreGamePos = new Vector2(0, 304);


	private Vector2 m_v2HelpBGpos = Vector2.zero;
	private Vector2 m_v2BtnBackPos = Vector2.zero;

	private bool m_bShowBtn = false;	

	void Awake()
	{
		m_v2HelpBGpos = new Vector2( (Screen.width - m_picHelpBG.width)/2, (Screen.height - m_picHelpBG.height)/2 );
		m_v2BtnBackPos = new Vector2( Screen.width - m_btnBack.normal.background.width - 5, 5 );
        // Integer division of the width difference centres each button; for example, a 200 px
        // button on a 480 px screen gets x = 140.
        m_v2btnHelpPos.x = (Screen.width - m_btnHelp.normal.background.width)/2;
        m_v2btnDesignerPos.x = (Screen.width - m_btnDesigner.normal.background.width)/2;
        m_v2btnMoreGamePos.x = (Screen.width - m_btnMoreGame.normal.background.width)/2;

		m_v2btnHelpPos.y += m_v2HelpBGpos.y;
		m_v2btnDesignerPos.y += m_v2HelpBGpos.y;
		m_v2btnMoreGamePos.y += m_v2HelpBGpos.y;
	}


    public void OnEnable()
    {
        m_bShowBtn = false;
        // Each tween's target is read from the fields at enable time. The button tweens start 0.5
        // s later, the help button from just off the left edge and the designer button from the
        // right edge.
        iTween.ValueTo( gameObject, iTween.Hash("from", new Vector2( m_v2HelpBGpos.x, Screen.height ), "to", m_v2HelpBGpos, "onupdate", "SetHelpBgPos", "onupdateparams", "Vector2", "time", 0.5f, "easetype", iTween.EaseType.spring ) );
        iTween.ValueTo( gameObject, iTween.Hash("from", new Vector2(-m_btnHelp.normal.background.width, m_v2btnHelpPos.y), "to", m_v2btnHelpPos, "onupdate", "SetBtnHelpAndM_GBtnPos", "onupdateparams", "Vector2", "time", 0.5f, "delay", 0.5f, "easetype", iTween.EaseType.spring ) );
        iTween.ValueTo( gameObject, iTween.Hash("from", new Vector2(Screen.width, m_v2btnDesignerPos.y), "to", m_v2btnDesignerPos, "onupdate", "SetDesignerBtnPos", "onupdateparams", "Vector2", "time", 0.5f, "delay", 0.5f, "easetype", iTween.EaseType.spring ) );
   	}
	
	void OnGUI()
    {		
		GUI.Label( new Rect( (Screen.width - m_picMainBG.width)/2, (Screen.height - m_picMainBG.height)/2, m_picMainBG.width, m_picMainBG.height), m_picMainBG );
        GUI.Label( new Rect( m_v2HelpBGpos.x, m_v2HelpBGpos.y, m_picHelpBG.width, m_picHelpBG.height ), m_picHelpBG );

        if(m_bShowBtn){

            if( GUI.Button( new Rect(m_v2btnHelpPos.x, m_v2btnHelpPos.y, m_btnHelp.normal.background.width, m_btnHelp.normal.background.height), string.Empty, m_btnHelp ) )
            {
				OperationHelp operationHelp_CS = gameObject.GetComponent<OperationHelp>();
				operationHelp_CS.enabled = true;
                this.enabled = false;
            }

            if( GUI.Button( new Rect(m_v2btnDesignerPos.x, m_v2btnDesignerPos.y, m_btnDesigner.normal.background.width, m_btnDesigner.normal.background.height), string.Empty, m_btnDesigner ) )
            {
				this.enabled = false;
				DesignerGUI designerGUI_CS = gameObject.GetComponent<DesignerGUI>();
				designerGUI_CS.enabled = true;
            }

            if( GUI.Button( new Rect(m_v2btnMoreGamePos.x, m_v2btnMoreGamePos.y, m_btnMoreGame.normal.background.width, m_btnMoreGame.normal.background.height), string.Empty, m_btnMoreGame ) )
            {

            }

		    if( GUI.Button( new Rect(m_v2BtnBackPos.x, m_v2BtnBackPos.y, m_btnBack.normal.background.width, m_btnBack.normal.background.height), string.Empty, m_btnBack ) || Input.GetKey(KeyCode.Escape) )
   		    {
			    this.enabled = false;
			    MainMenuGUI mainMenuGUI_CS = gameObject.GetComponent<MainMenuGUI>();
			    mainMenuGUI_CS.enabled = true;
		    }
       }
    }	
	
	void SetHelpBgPos( Vector2 _v2 )
	{
		m_v2HelpBGpos = _v2;
	}
	/// <summary>
	/// Called by the help-button tween. It also drives the more-game button's x and sets
	/// m_bShowBtn, so this one tween reveals every button.
	/// </summary>
	void SetBtnHelpAndM_GBtnPos( Vector2 _v2 )
	{
        m_bShowBtn = true;
		m_v2btnHelpPos = _v2;
        // Only x is taken, so the more-game button keeps the y set in Awake.
        m_v2btnMoreGamePos.x = _v2.x;
	}
	void SetDesignerBtnPos( Vector2 _v2 )
	{
		m_v2btnDesignerPos = _v2;
	}
}
