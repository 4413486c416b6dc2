/*
 * Draws a horizontal bar whose filled width and tint follow m_fPercent. Once AcceptMouseDown arms
 * it, each new touch or P key press adds a fixed step. While armed and short of full, it drains
 * whenever no step lands in a frame.
 */
using UnityEngine;

public class ProgressBarGUI : MonoBehaviour {

	public Texture m_textureForeground;
	public Texture m_textureBackground;
	public Texture2D m_t2dDamage;

	public Rect	   m_rectProgress;

	[System.NonSerialized]
	public float m_fPercent;
	[System.NonSerialized]
	public bool m_bAcceptMouseDown;
	public int	m_iMouseDownTime = 20;
	private float	m_fMouseDownAdd;
	public float m_fNoTouchSubPercent;
	public float m_fMaxSubPercent = 0.75f;

	void OnGUI() 
	{
		Rect	rectBar = new Rect(m_rectProgress.x, m_rectProgress.y, m_textureBackground.width, m_textureBackground.height);
		GUI.DrawTexture(rectBar, m_textureBackground);
		rectBar.width *= m_fPercent;

		// The tint is sampled from the damage texture at u equal to the fill, so that texture's
		// horizontal gradient maps fill to colour.
		GUI.color = m_t2dDamage.GetPixelBilinear(m_fPercent, 0.5f);
		GUI.DrawTexture(rectBar, m_textureForeground);
		GUI.color = Color.white;
	}

	public void AcceptMouseDown()
	{
		if(m_bAcceptMouseDown)
			return;

		m_bAcceptMouseDown = true;

		// The step divides the remaining gap equally: at 0.4 with 20 steps, each press adds 0.03.
		// Repeat calls are ignored while armed.
		m_fMouseDownAdd = (1.0f - m_fPercent) / m_iMouseDownTime;
	}

	void Update()
	{
		bool bAdd = false;
		int	iTouchCnt = Input.touchCount;

		if(m_bAcceptMouseDown && iTouchCnt > 0)
		{
			for(int i = 0; i < iTouchCnt; i++)
			{
				if(Input.touches[i].phase != TouchPhase.Began)
					continue;
				if(m_fPercent < 1.0f)
				{
					m_fPercent += m_fMouseDownAdd;
					m_fPercent = Mathf.Clamp(m_fPercent, 0.0f, 1.0f);
					bAdd = true;
				}
				else
				{
					m_fPercent = 1.0f;
					Debug.Log("FULLLLLLLLLLL!");
				}
			}
		}

		if(Input.GetKeyDown(KeyCode.P))
		{
			if(m_fPercent < 1.0f)
			{
				m_fPercent += m_fMouseDownAdd;
				m_fPercent = Mathf.Clamp(m_fPercent, 0.0f, 1.0f);
				bAdd = true;
			}
			else
			{
				m_fPercent = 1.0f;
				Debug.Log("FULLLLLLLLLLL!");
			}
		}

		// The drain stops once the fill is at or below m_fMaxSubPercent, so it never drains far
		// below that floor; a full bar of exactly 1 never drains.
		if(m_bAcceptMouseDown && bAdd == false && m_fPercent != 1.0f)
		{
			if(m_fPercent > m_fMaxSubPercent)
			{
				m_fPercent -= Time.deltaTime * m_fNoTouchSubPercent;
			}
		}
	}
}
