/*
 * Draws a modal confirmation dialog over a centred black picture, with the prompt picture and
 * button actions chosen by m_confirmWhat. Exit-game yes quits the application; delete-file yes
 * disables the dialog, calls StartGameGUI.DeletePlayerFile and clears its pending flag; no clears
 * the pending flag on MainMenuGUI or StartGameGUI. Buy-key shows only a yes button, which calls
 * Shop.FinishBuyKey.
 */
using UnityEngine;
public class ConfirmGUI : MonoBehaviour
{
    /// <summary>
    /// Each member's integer value is the index into m_picConfirmText, so that array needs an entry
    /// at every value that is used.
    /// </summary>
    public enum ConfirmWhat
    {
        e_confirmExitGame = 0,
        e_confirmDeletePlayerFile = 1,
        e_confirmBuyKey = 2,
    }

    public Texture2D m_picBlackBG = null;
    public Texture2D m_picConfirmBG = null;
    public Texture2D[] m_picConfirmText = new Texture2D[1];

    public GUIStyle m_btnYes = null;
    public GUIStyle m_btnNo = null;
	
    public ConfirmWhat m_confirmWhat = ConfirmWhat.e_confirmExitGame;

    /// <summary>
    /// These are offsets from the dialog background's top-left corner; Start turns them into screen
    /// positions.
    /// </summary>
    private Vector2 m_v2BtnYes = new Vector2( 75, 140 );
    private Vector2 m_v2BtnNo = new Vector2( 320, 137 );
    private Vector2 m_v2PicConfirmText = new Vector2( 110, 38 );
    private Vector2 m_confirmBgPos = new Vector2(0f,0f);

    void Start()
    {
        // Start runs once per component, so the offsets are shifted only once even if the dialog
        // is disabled and enabled again. Example: a 400x200 background on a 480x320 screen sits at
        // (40, 60), which moves the yes button to (115, 200).
        m_confirmBgPos = new Vector2( (Screen.width - m_picConfirmBG.width)/2, (Screen.height - m_picConfirmBG.height)/2 );
        m_v2BtnYes.x += m_confirmBgPos.x;
        m_v2BtnYes.y += m_confirmBgPos.y;
        m_v2BtnNo.x += m_confirmBgPos.x;
        m_v2BtnNo.y += m_confirmBgPos.y;
        m_v2PicConfirmText.x += m_confirmBgPos.x;
        m_v2PicConfirmText.y += m_confirmBgPos.y;
    }

    void OnGUI()
    {
        GUI.depth = 0;

        int iConfirmWhat = (int)m_confirmWhat;
        
        // Drawn first so it lies under the dialog; it is centred by its own size, not stretched to
        // fill the screen.
        GUI.Label( new Rect( (Screen.width - m_picBlackBG.width)/2, (Screen.height - m_picBlackBG.height)/2, m_picBlackBG.width, m_picBlackBG.height ), m_picBlackBG );
        GUI.Label( new Rect( m_confirmBgPos.x, m_confirmBgPos.y, m_picConfirmBG.width, m_picConfirmBG.height ), m_picConfirmBG );
        GUI.Label( new Rect( m_v2PicConfirmText.x, m_v2PicConfirmText.y, m_picConfirmText[iConfirmWhat].width, m_picConfirmText[iConfirmWhat].height ), m_picConfirmText[iConfirmWhat] );

        if( m_confirmWhat == ConfirmWhat.e_confirmBuyKey )
        {
            // In buy-key mode only the yes button appears, 100 px right of its usual spot, so this
            // dialog can only be closed by confirming.
            if( GUI.Button( new Rect(m_v2BtnYes.x + 100, m_v2BtnYes.y, m_btnYes.normal.background.width, m_btnYes.normal.background.height), string.Empty, m_btnYes ) )
    	    {
				Shop shop_GUI = gameObject.GetComponent<Shop>();
				shop_GUI.FinishBuyKey();
                this.enabled = false;			
            }			
        }
        else
        {
            if( GUI.Button( new Rect(m_v2BtnYes.x, m_v2BtnYes.y, m_btnYes.normal.background.width, m_btnYes.normal.background.height), string.Empty, m_btnYes ) )
    	    {
			    if( m_confirmWhat == ConfirmWhat.e_confirmExitGame )
			    {
				    // Quits without disabling the dialog or clearing MainMenuGUI's flag.
				    Application.Quit();
			    }
			    else if( m_confirmWhat == ConfirmWhat.e_confirmDeletePlayerFile )
			    {
					this.enabled = false;
					StartGameGUI startGameGUI_CS = gameObject.GetComponent<StartGameGUI>();
					startGameGUI_CS.DeletePlayerFile();
					startGameGUI_CS.m_bConfirmingDeletePlayerFile = false;
			    }
            }	
            if( GUI.Button( new Rect(m_v2BtnNo.x, m_v2BtnNo.y, m_btnNo.normal.background.width, m_btnNo.normal.background.height), string.Empty, m_btnNo ) )
    	    {
        	    if( m_confirmWhat == ConfirmWhat.e_confirmExitGame )
			    {
				    this.enabled = false;
				    MainMenuGUI mainMenuGUI_CS = gameObject.GetComponent<MainMenuGUI>();
				    mainMenuGUI_CS.m_bShowingConfirmExitGame = false;
			    }
			    else if( m_confirmWhat == ConfirmWhat.e_confirmDeletePlayerFile )
			    {
				    this.enabled = false;
				    StartGameGUI startGameGUI_CS = gameObject.GetComponent<StartGameGUI>();
				    startGameGUI_CS.m_bConfirmingDeletePlayerFile = false;
			    }
            }
        }        
    }
}
