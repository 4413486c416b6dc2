/*
 * Runs a help screen: when enabled, the panel slides in with a spring tween, then a horizontally
 * scrolling strip of help pictures and an exit button appear. The scroll offset m_v2ScrollView is
 * shared by three writers: GUI.BeginScrollView in OnGUI, touch dragging in Update, and the snap
 * tween through MoveView. Leaving through the button or Escape disables this component and
 * re-enables HelpGUI on the same object.
 */
using System;
using UnityEngine;

public class OperationHelp : MonoBehaviour
{
	public Texture2D m_picMainBg;
	public Texture2D m_picOperationBg;
	public GUIStyle m_btnExit;
	public GUISkin m_OperationSkin;
	public Texture2D[] m_PicHelp;
	
	private Rect m_rOperationView = new Rect(138,85,419,351);
	private Rect m_rAllOperationPic = new Rect(0,0,3352,302);
	private Rect m_rMainBgPos = new Rect(0,0,0,0);
	private Rect m_rBtnExitPos = new Rect(585,355,0,0);
	private Rect m_rOperationBg = new Rect(0,0,0,0);
	private Vector2 m_v2ScrollView = Vector2.zero;
	private bool m_bShowBtn;
	private float m_fTouchStartPos_X;
	private bool m_bMoveWay;
	private float m_fMaxMove;
	
	// Use this for initialization
	void Awake ()
	{
		// Background, panel and exit button are laid out once from the screen size and texture
		// sizes; the panel is centred on screen and the exit button sits 5 pixels in from the
		// top-right corner.
		m_rMainBgPos = new Rect((Screen.width-m_picMainBg.width)/2, (Screen.height - m_picMainBg.height)/2, m_picMainBg.width, m_picMainBg.height);
		m_rOperationBg = new Rect((Screen.width-m_picOperationBg.width)/2, (Screen.height - m_picOperationBg.height)/2, m_picOperationBg.width, m_picOperationBg.height);
		m_rBtnExitPos = new Rect(Screen.width-5-m_btnExit.normal.background.width,5,m_btnExit.normal.background.width,m_btnExit.normal.background.height);
		// The view rect starts out relative to the panel, so it is shifted by the panel's centred
		// position. It uses the final panel position, not the animated one, which is why the view
		// stays hidden until the slide finishes.
		m_rOperationView.x += m_rOperationBg.x;
		m_rOperationView.y += m_rOperationBg.y;
		// The furthest the strip can scroll, for example 3352 - 419 = 2933 with the starting
		// rects.
		m_fMaxMove = m_rAllOperationPic.width - m_rOperationView.width;
	}
	
	void OnEnable ()
	{
		// Hides the scroll view and exit button during the slide; ShowBtn turns them back on when
		// the tween completes.
		m_bShowBtn = false;
		// Tweens the panel's y from just below the screen to its centred y over 0.5 s, feeding
		// each value to SetOperationBgPos.
		iTween.ValueTo(gameObject, iTween.Hash("from", Screen.height, "to", m_rOperationBg.y, "onupdate", "SetOperationBgPos", "onupdateparams", "float", "time", 0.5, "easetype", "spring", "oncomplete", "ShowBtn", "oncompletetarget", gameObject));
	}
	
	void OnGUI ()
	{
		GUI.Label(m_rMainBgPos, m_picMainBg);
		GUI.Label(m_rOperationBg, m_picOperationBg);
		if (m_bShowBtn)
		{
			GUI.skin = m_OperationSkin;
			// The content rect is wider than the view, so only horizontal scrolling happens; the
			// horizontal scrollbar is always shown and the vertical one never.
			m_v2ScrollView = GUI.BeginScrollView(m_rOperationView, m_v2ScrollView, m_rAllOperationPic, true, false);
			for (int i = 0; i < m_PicHelp.Length; i++)
			{
				GUI.Label(new Rect(i*m_PicHelp[0].width, 0, m_PicHelp[i].width, m_PicHelp[i].height), m_PicHelp[i]);	
			}
			GUI.EndScrollView();
			if (GUI.Button(m_rBtnExitPos, string.Empty, m_btnExit) || Input.GetKey(KeyCode.Escape))
			{
				enabled = false;
				HelpGUI helpGUI = GetComponent<HelpGUI>();
				helpGUI.enabled = true;
			}
		}
	}
	
	void Update ()
	{
		if (Input.touchCount > 0)
		{
			// GUI rects measure y from the top, so the screen y is flipped before the hit test.
			if (m_rOperationView.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					m_fTouchStartPos_X = Input.mousePosition.x;
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					// Positive when the finger moves left, which scrolls the content forward.
					float moveX = m_fTouchStartPos_X - Input.mousePosition.x;
					// Keeps the offset inside 0..m_fMaxMove so dragging cannot run past either end
					// of the strip.
					if(m_v2ScrollView.x + moveX <= 0)
					{
						m_v2ScrollView.x = 0;	
					}
					else if(m_v2ScrollView.x + moveX >= m_fMaxMove)
					{
						m_v2ScrollView.x = m_fMaxMove;
					}
					else
					{
						m_v2ScrollView.x += moveX;	
					}
					
					m_bMoveWay = (moveX > 0);
					// Resetting the start point makes each Moved frame apply only its own delta
					// instead of the total drag.
					m_fTouchStartPos_X = Input.mousePosition.x;
				}
			}
			// Checked outside the view test, so lifting the finger anywhere still snaps the strip.
			if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				float snapX = m_v2ScrollView.x;
				// Rounds down to a page boundary using the first picture's width. With a width of
				// 400 and an offset of 950, this gives 800, then 1200 if the last drag went
				// forward, capped at m_fMaxMove.
				snapX = ((int)(snapX/m_PicHelp[0].width))*m_PicHelp[0].width;
				snapX += m_bMoveWay?m_PicHelp[0].width:0;
				snapX = snapX>m_fMaxMove?m_fMaxMove:snapX;
				iTween.ValueTo(gameObject, iTween.Hash("from", m_v2ScrollView.x, "to", snapX, "onupdate", "MoveView", "onupdateparams", "float", "time", 0.5, "easetype", "spring"));
				// The direction belongs to this touch, so a later tap does not snap forward.
				m_bMoveWay = false;
			}
		}
	}
	
	private void MoveView(float _x)
	{
		m_v2ScrollView.x = _x;	
	}
	
	private void SetOperationBgPos(float _y)
	{
		m_rOperationBg.y = _y;
	}
	
	private void ShowBtn()
	{
		m_bShowBtn = true;
	}
}
