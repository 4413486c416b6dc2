/*
 * Draws a draggable debug window with the frame rate, the hero's movement state, touch-pad tap
 * data, optional tub-controller state and the collected item counts. Start caches the three
 * components once and sets flags that decide which sections are drawn. The hero and pad objects
 * are used directly, but the tub object may be left unset. OnGUI lays out the window on every GUI
 * pass and then keeps it inside the screen.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Tools/InfoBroad")]
public class InfoBroad : MonoBehaviour
{
	public bool m_bShowBroad = true;
	public Rect m_rectInfoBroadSize;
	
	public GameObject m_ObjShow;
	private HeroController m_Hero;
	private bool m_bHeroLoad = false;
	
	public GameObject m_ObjPad;
	private PlayerTouchPad m_DirectPad;
	private bool m_bDirectPadLoad = false;
	
	public GameObject m_ObjTub;
	private HeroTubController m_HeroTub;
	private bool m_bHeroTubLoad = false;
	
	private void Start()
	{
		m_Hero = m_ObjShow.GetComponent<HeroController>();
		m_bHeroLoad = true;
		
		m_DirectPad = m_ObjPad.GetComponent<PlayerTouchPad>();
		m_bDirectPadLoad = true;
		
		// The tub is optional: with no object or no component, the tub section is not drawn.
		m_HeroTub = m_ObjTub ? m_ObjTub.GetComponent<HeroTubController>() : null;
		m_bHeroTubLoad = m_HeroTub != null;
	}
	
	void OnGUI()
	{
		if(m_bShowBroad) 
		{
			// GUILayout.Window returns the rect after dragging and layout, so it is stored back on
			// each pass.
			m_rectInfoBroadSize = GUILayout.Window( 0, m_rectInfoBroadSize, DoInfoWindow, "MELBEVIA Demo InfoBroad" );
			// Keeps the whole window on screen. For example, a 200-wide window on an 800-wide
			// screen has x clamped to 0 through 600.
			m_rectInfoBroadSize.x = Mathf.Clamp( m_rectInfoBroadSize.x, 0, Screen.width - m_rectInfoBroadSize.width );
			m_rectInfoBroadSize.y = Mathf.Clamp( m_rectInfoBroadSize.y, 0, Screen.height - m_rectInfoBroadSize.height );
		}
	}
	
	void DoInfoWindow( int _iWindowID )
	{
		// The drag area is in the window's own coordinates: the whole panel.
		GUI.DragWindow( new Rect(0, 0, m_rectInfoBroadSize.width, m_rectInfoBroadSize.height) );
		
		// The rate comes from the last frame only, so a 0.02-second frame shows 50.
		GUILayout.Label("Framerate:" + 1.0f / Time.deltaTime);
		if(m_bHeroLoad)
		{
			GUILayout.Label("Direct X:" + m_Hero.m_vec3Direcion.x + " Y:" + m_Hero.m_vec3Direcion.y);
			GUILayout.Label(m_Hero.m_eMotion.ToString());
			GUILayout.Label(m_Hero.m_eJump.ToString());
			GUILayout.Label(m_Hero.m_eGroundMove.ToString());
			GUILayout.Label(m_Hero.m_eGrab.ToString());
			GUILayout.Label("Horizontal:" + m_Hero.m_fHorizontalSpeed + " Vertical:" + m_Hero.m_fVerticalSpeed);
			GUILayout.Label("Direct:" + m_Hero.m_vec3Direcion);
		}
		
		if(m_bDirectPadLoad)
		{
			GUILayout.Label("TapID:" + m_DirectPad.m_iLastFingerID);
			GUILayout.Label("TapCount:" + m_DirectPad.m_iTapCount);
			GUILayout.Label("LimitTime:" + m_DirectPad.m_fTapLimitTime);
			GUILayout.Label("Distance:" + m_DirectPad.m_vec2Position);
		}
		
		if(m_bHeroTubLoad)
		{
			GUILayout.Label(m_HeroTub.m_eMotion.ToString());
			GUILayout.Label(m_HeroTub.m_eJump.ToString());
			GUILayout.Label("Hor:" + m_HeroTub.m_fHorizontalSpeed);
			GUILayout.Label("Ver:" + m_HeroTub.m_fVerticalSpeed);
		}
		
		GUILayout.Label("Gold:" + GameCollection.s_iGold + "Candy:" + GameCollection.s_iCandy + "Bamboo:" + GameCollection.s_iBamboo);
	}
	
}
