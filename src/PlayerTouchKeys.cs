/*
 * Looks up the PlayerTouchPad components on the direction, jump and assist button objects. It also
 * works out how far right-side buttons must move for the current screen width. Start must run
 * first, because it fills the pad fields and the offset that FitToScreen relies on. FitToScreen
 * shifts the jump and assist textures by that offset and resets the direction pad. It then asks
 * the two moved objects to rebuild their touch areas.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Player/ControlKeys")]
public class PlayerTouchKeys : MonoBehaviour
{
    public GameObject	m_ObjectDirect;					//左右鍵圖片
    public GameObject	m_ObjectJump;					//按鈕鍵圖片(跳、蓄力、射擊等玩家控制按鈕)
    public GameObject	m_ObjectAssist;					//按鈕鍵圖片(輔助)
    //------------------------------------------
    [System.NonSerialized]
    public PlayerTouchPad	m_touchDirect;
    [System.NonSerialized]
    public PlayerTouchPad	m_touchJump;
    [System.NonSerialized]
    public PlayerTouchPad	m_touchAssist;

    private int			m_iHeightDistance;
    private int			m_iWidthDistance;

  //---------------------------------------------
    // Use this for initialization
    public void Start()
    {
		 // get PlayerTouchPad(local_var) for touch status or get touch result,usually used for get touch direct or jump or others
		 m_touchDirect = m_ObjectDirect.GetComponent<PlayerTouchPad>();
		 m_touchJump = m_ObjectJump.GetComponent<PlayerTouchPad>();
		 m_touchAssist = m_ObjectAssist.GetComponent<PlayerTouchPad>();
		 
		 // The offset is measured from an 800-pixel-wide layout. On a 1280-wide screen it is 480,
		 // so a button at x 600 moves to 1080. On a screen narrower than 800 the offset is
		 // negative.
		 m_iWidthDistance =  Screen.width - 800;
    }
    
    //--------------------------------------------------
    private void FitToScreen()
    {
		m_ObjectAssist.guiTexture.pixelInset = RenewRightGUIPos(m_ObjectAssist.guiTexture.pixelInset);
		m_ObjectJump.guiTexture.pixelInset = RenewRightGUIPos(m_ObjectJump.guiTexture.pixelInset);
		m_touchDirect.ResetJoystick();
		
		// tell to renew
		m_ObjectAssist.SendMessage("SetRectGUI",SendMessageOptions.DontRequireReceiver);
		m_ObjectJump.SendMessage("SetRectGUI",SendMessageOptions.DontRequireReceiver);
	}
	
    Rect RenewRightGUIPos(Rect _rect)
    {
    	// Rect is a struct, so this changes a copy, which the caller must assign back to
    	// pixelInset.
    	_rect.x += m_iWidthDistance;
    	return _rect;
    }
}
