/*
 * Draws an on-screen keyboard for typing a name. The layout is designed for 800x480 and shifted so
 * that it sits centred on the real screen. Start turns the fixed coordinates into screen
 * rectangles and reads key sizes from the styles' background textures. OnGUI then draws every key
 * each frame, appends the pressed character, and handles caps, delete, OK and cancel. OK passes a
 * non-empty name to the StartGameGUI on the same object, cancel only switches back, and both
 * disable this component.
 */
using UnityEngine;

public class InputNameGUI : MonoBehaviour {
	/// <summary>
	/// Every key press checks the current length against this first, so typing never makes the name
	/// longer than this; at the default of 15 a sixteenth press is ignored.
	/// </summary>
	public int 	m_iMaxInputCharNumber = 15;				// max available letter for user input
	
	// position of gui
	private Rect m_rMainBgPos;
	private Rect m_rInputStrBgPos = new Rect(30.0f, 21.0f, 0.0f, 0.0f);
	private Rect m_rOkPos		= new Rect(662.0f, 25.0f, 0.0f, 0.0f);
	private Rect m_rCancelPos	= new Rect(677.0f, 383.0f, 0.0f, 0.0f);
	private Rect m_rDeletePos	= new Rect(674.0f, 132.0f, 0.0f, 0.0f);
	private Rect m_rCapsPos		= new Rect(12.0f, 386.0f, 0.0f, 0.0f);
	/// <summary>
	/// Only x and y are layout values here: x is the step between neighbouring keys and y the row's
	/// top. Start replaces width and height with the style's background texture size. The letter
	/// size rect below works the same way.
	/// </summary>
	private Rect m_rBtnNumberSize = new Rect(65.0f, 139.0f, 0.0f, 0.0f);
	private Rect m_rBtnLetterSize = new Rect(76.0f, 96.0f, 0.0f, 0.0f);
	// position offset of letter & number
	private Vector2 m_vNumberOffset = new Vector2(13.0f, -2.0f);
	/// <summary>
	/// Left and top of the three letter rows, set in Start.
	/// </summary>
	private Vector2[] m_v2LetterOffset = new Vector2[3];
	
    private char[] m_cNumber   = new char[] {'1', '2', '3', '4', '5', '6', '7', '8', '9', '0'};
    /// <summary>
    /// Both letter arrays keep the same QWERTY order, so one index gives the same key in either
    /// case. OnGUI reads indices 0-9, 10-18 and 19-25 as the three rows.
    /// </summary>
    private char[] m_cLetter_a = new char[] {'q', 'w', 'e', 'r', 't', 'y', 'u', 'i', 'o', 
                              'p', 'a', 's', 'd', 'f', 'g', 'h', 'j', 'k', 'l', 
                              'z', 'x', 'c', 'v', 'b', 'n', 'm'};
    private char[] m_cLetter_A = new char[] {'Q', 'W', 'E', 'R', 'T', 'Y', 'U', 'I', 'O',
                              'P', 'A', 'S', 'D', 'F', 'G', 'H', 'J', 'K', 'L',
                              'Z', 'X', 'C', 'V', 'B', 'N', 'M'};
    
	private string m_sInputStr		= string.Empty;			// what user input as name
	
	/// <summary>
	/// Set in Start as integer halves of how far the screen exceeds 800x480; for example, 1280x720
	/// gives (240, 120), and a smaller screen gives negative values.
	/// </summary>
	private Vector2 m_v2ScreenOffset = Vector2.zero;		// from 800x480 to current resolution
	public GUIStyle m_btnNumber, m_btnLetter, m_btnOK, m_btnCancel, m_btnDelete, m_btnCaps;
	public GUISkin m_skInput;
	public Texture2D m_picMainBg		= null;					// name input base
	public Texture2D m_picInputStrBg	= null;					// base fo input name
	
	private bool	m_bCapsLock;
	
	private void Start() {
		// get offset between 800x480 and current screen mode
		m_v2ScreenOffset = new Vector2((Screen.width - 800) / 2, (Screen.height - 480) / 2);
		// check position of input base
		m_rMainBgPos 	= new Rect((Screen.width - m_picMainBg.width) / 2, (Screen.height - m_picMainBg.height) / 2, m_picMainBg.width, m_picMainBg.height);
		m_rInputStrBgPos = new Rect(m_rInputStrBgPos.x + m_v2ScreenOffset.x, m_rInputStrBgPos.y + m_v2ScreenOffset.y, m_picInputStrBg.width, m_picInputStrBg.height);
		// count size of gui letter & button
		m_rBtnNumberSize.width 	= m_btnNumber.normal.background.width;
		m_rBtnNumberSize.height = m_btnNumber.normal.background.height;
		m_rBtnLetterSize.width 	= m_btnLetter.normal.background.width;
		m_rBtnLetterSize.height = m_btnLetter.normal.background.height;
		// set position of button
		m_rDeletePos = new Rect(m_rDeletePos.x + m_v2ScreenOffset.x, m_rDeletePos.y + m_v2ScreenOffset.y, m_btnDelete.normal.background.width, m_btnDelete.normal.background.height);
		m_rCancelPos = new Rect(m_rCancelPos.x + m_v2ScreenOffset.x, m_rCancelPos.y + m_v2ScreenOffset.y, m_btnCancel.normal.background.width, m_btnCancel.normal.background.height);
		
		m_rCapsPos = new Rect(m_rCapsPos.x + m_v2ScreenOffset.x, m_rCapsPos.y + m_v2ScreenOffset.y, m_btnCaps.normal.background.width, m_btnCaps.normal.background.height);
		
		m_rOkPos = new Rect(m_rOkPos.x + m_v2ScreenOffset.x, m_rOkPos.y + m_v2ScreenOffset.y, m_btnOK.normal.background.width, m_btnOK.normal.background.height);
		
		// set letter offset
		m_v2LetterOffset[0] = new Vector2(19.0f, 124.0f);
		m_v2LetterOffset[1] = new Vector2(58.0f, 209.0f);
		m_v2LetterOffset[2] = new Vector2(132.0f, 293.0f);
	}
	
	/// <summary>
	/// Runs each time the component is enabled, so a name typed earlier, whether confirmed or
	/// cancelled, is not shown again.
	/// </summary>
	private void OnEnable() {
		// reset string
		m_sInputStr = string.Empty;
	}
	
	private void Update() {
	}
	
	private void OnGUI() {
		// main background
		GUI.Label(m_rMainBgPos, m_picMainBg);
		// input background
		GUI.Label(m_rInputStrBgPos, m_picInputStrBg);
		
		// Example for the number row: the key for '3' (a = 2) sits at x = 2 * 65 + 13 = 143 and y
		// = 139 - 2 = 137, plus the screen offset.
		Rect keyRect;
		// 0 ~ 9
		for(int a=0; a<10; a++) {
			// set picture position
			keyRect = new Rect(a * m_rBtnNumberSize.x + m_vNumberOffset.x + m_v2ScreenOffset.x, m_rBtnNumberSize.y + m_vNumberOffset.y + m_v2ScreenOffset.y, m_rBtnNumberSize.width, m_rBtnNumberSize.height);
			// Keys are drawn with empty text, and the character is then drawn as a tinted label
			// over the key.
			if(GUI.Button(keyRect, string.Empty, m_btnNumber))
				if(m_sInputStr.Length < m_iMaxInputCharNumber)
					m_sInputStr += m_cNumber[a];
			// The tint is reset to white after each label; otherwise every later control in this
			// OnGUI would also be drawn dark red.
			GUI.color = new Color(0.35f, 0.0f, 0.0f);
			GUI.Label(new Rect(keyRect.x + 15.0f, keyRect.y + 1.0f, keyRect.width, keyRect.height), m_cNumber[a].ToString(), m_skInput.label);
			GUI.color = Color.white;
		}
		// q ~ p
		for(int a=0; a<10; a++) {
			// set picture position
			keyRect = new Rect(a * m_rBtnLetterSize.x + m_v2LetterOffset[0].x + m_v2ScreenOffset.x, m_rBtnLetterSize.y + m_v2LetterOffset[0].y + m_v2ScreenOffset.y, m_rBtnLetterSize.width, m_rBtnLetterSize.height);
			if(GUI.Button(keyRect, string.Empty, m_btnLetter))
				if(m_sInputStr.Length < m_iMaxInputCharNumber)
					m_sInputStr += m_bCapsLock ? m_cLetter_A[a] : m_cLetter_a[a];
			GUI.color = new Color(0.35f, 0.0f, 0.0f);
			GUI.Label(new Rect(keyRect.x + 20.0f, keyRect.y + 1.0f, keyRect.width, keyRect.height), (m_bCapsLock ? m_cLetter_A[a] : m_cLetter_a[a]).ToString(), m_skInput.label);
			GUI.color = Color.white;
		}
		// a ~ l
		for(int a=10; a<19; a++) {
			// set picture position
			keyRect = new Rect((a - 10) * m_rBtnLetterSize.x + m_v2LetterOffset[1].x + m_v2ScreenOffset.x, m_rBtnLetterSize.y + m_v2LetterOffset[1].y + m_v2ScreenOffset.y, m_rBtnLetterSize.width, m_rBtnLetterSize.height);
			// Here a runs from 10 to 18, so a - 10 gives the column while a itself still indexes
			// the letter arrays; the z~m row does the same from 19.
			if(GUI.Button(keyRect, string.Empty, m_btnLetter))
				if(m_sInputStr.Length < m_iMaxInputCharNumber)
					m_sInputStr += m_bCapsLock ? m_cLetter_A[a] : m_cLetter_a[a];
			GUI.color = new Color(0.35f, 0.0f, 0.0f);
			GUI.Label(new Rect(keyRect.x + 20.0f, keyRect.y + 1.0f, keyRect.width, keyRect.height), (m_bCapsLock ? m_cLetter_A[a] : m_cLetter_a[a]).ToString(), m_skInput.label);
			GUI.color = Color.white;
		}
		// z ~ m
		for(int a=19; a<26; a++) {
			// set picture position
			keyRect = new Rect((a - 19) * m_rBtnLetterSize.x + m_v2LetterOffset[2].x + m_v2ScreenOffset.x, m_rBtnLetterSize.y + m_v2LetterOffset[2].y + m_v2ScreenOffset.y, m_rBtnLetterSize.width, m_rBtnLetterSize.height);
			if(GUI.Button(keyRect, string.Empty, m_btnLetter))
				if(m_sInputStr.Length < m_iMaxInputCharNumber)
					m_sInputStr += m_bCapsLock ? m_cLetter_A[a] : m_cLetter_a[a];
			GUI.color = new Color(0.35f, 0.0f, 0.0f);
			GUI.Label(new Rect(keyRect.x + 20.0f, keyRect.y + 1.0f, keyRect.width, keyRect.height), (m_bCapsLock ? m_cLetter_A[a] : m_cLetter_a[a]).ToString(), m_skInput.label);
			GUI.color = Color.white;
		}
		
		GUI.color = new Color(0.35f, 0.0f, 0.0f);
		// input string
		GUI.Label(new Rect(m_rInputStrBgPos.x + 10.0f, m_rInputStrBgPos.y + 10.0f, m_rInputStrBgPos.width, m_rInputStrBgPos.height), m_sInputStr, m_skInput.label);
		GUI.color = Color.white;
		
		// caps button
        if(GUI.Button(m_rCapsPos, string.Empty, m_btnCaps)) {
			// The caps style's normal state is replaced by its active state when caps turns on and
			// by its focused state when it turns off, so the key's look follows the mode. This
			// changes the assigned GUIStyle itself.
			if(m_bCapsLock) {
				m_bCapsLock = false;
				m_btnCaps.normal = m_btnCaps.focused;
			}
			else {
				m_bCapsLock = true;
				m_btnCaps.normal = m_btnCaps.active;
			}
		}
		
		// del button
        if(GUI.Button(m_rDeletePos, string.Empty, m_btnDelete)) {
			if(m_sInputStr.Length > 0)
				m_sInputStr = m_sInputStr.Substring(0, m_sInputStr.Length - 1);
		}
		
		
		
		// ok button
		if(GUI.Button(m_rOkPos, string.Empty, m_btnOK)) {
			// An empty name is not accepted. StartGameGUI is enabled before FinishInput receives
			// the name.
			if(m_sInputStr.Length > 0) {
				StartGameGUI startGameGUI = GetComponent<StartGameGUI>();
				startGameGUI.enabled = true;
				startGameGUI.FinishInput(m_sInputStr);
				enabled = false;
			}
		}
		
		// cancel button
		if(GUI.Button(m_rCancelPos, string.Empty, m_btnCancel)) {
			// Cancel returns to StartGameGUI without passing a name.
			enabled = false;
			GetComponent<StartGameGUI>().enabled = true;
		}
	}
}
