/*
 * Turns one on-screen control's input into state that other scripts poll: the latched finger id, a
 * direction vector, press and release times, and a tap count. Awake chooses keyboard mode on any
 * platform other than Android and iPhone. Update then reads one source: keyboard buttons or axes,
 * the accelerometer, or touches inside m_rectGUI. AdjustResolution must build m_rectGUI before any
 * touch can hit. IsFingerDown and IsFingerNewDown compare the press time with the last time that
 * was read. Calling either one therefore uses up the "new press" state.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Player/ControlPad")]
public class PlayerTouchPad : MonoBehaviour
{
    public enum Type
    {
        Left,
        Right,
        Jump,
        Assist,
    }

    /// <summary>
    /// Default length in seconds of the window in which repeated presses add to one tap count.
    /// </summary>
    public static float s_TapLimitTime = 0.7f;

    public Type					type;

    public bool                 m_bTouchable = true;
    public static float         s_TouchDistance = 10;
    public Color                m_colorNotTouch = Color.green;
    public Color                m_colorTouch = Color.red;

    [System.NonSerialized]
    public Rect					m_rectGUI;					// 觸碰範圍(自動演算 螢幕大小)
    [System.NonSerialized]
    public int					m_iLastFingerID = -1;		// -1为false
    [System.NonSerialized]
    public Vector2				m_vec2Position = Vector2.zero;

    private GUITexture			m_gui;

    // 觸碰時間
    [System.NonSerialized]
    public float				m_fFingerTime;
    /// <summary>
    /// Press time seen by the last IsFingerDown or IsFingerNewDown call.
    /// </summary>
    private float				m_fLastFingerTime;
    [System.NonSerialized]
    public float				m_fFingerReleaseTime;

    [System.NonSerialized]
    public Vector2				m_vec2FingerPos = Vector2.zero ;    // 手指
    [System.NonSerialized]
    public Vector2				m_vec2FingerPos2 = Vector2.zero;    // 第二隻手指(沒用過)

    //Tap時間
    [System.NonSerialized]
    public int					m_iTapCount;
    /// <summary>
    /// Update counts this down. While it is above zero, a new press adds to m_iTapCount instead of
    /// restarting the count at 1.
    /// </summary>
    public float				m_fTapLimitTime = s_TapLimitTime ;


    [System.NonSerialized]
    public int					m_iIndexCount ;
      
  
	/// <summary>
	/// When set on a mobile platform, the accelerometer replaces touch input entirely.
	/// </summary>
	[System.NonSerialized]
	public bool					isAccelMove; 
	 /// <summary>
	 /// Chooses -1 or +1 as the touch direction. In keyboard axis mode, it decides whether the
	 /// horizontal axis is kept.
	 /// </summary>
	 public bool					isLeft; 
	
	// Keyboard Test
	private bool				m_bKeybroad = true;			//方便測試一般按鍵
     public string				m_strButtonKey; //按鈕名字
     /// <summary>
     /// In keyboard mode, reads the named button when true, and the Horizontal and Vertical axes
     /// when false.
     /// </summary>
     public bool				m_bButton = true;			//button模式、非voIdirect模式
    public void Awake()
    {
		//In Mac Pad
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_bKeybroad = false ; 
		}

        m_gui = gameObject.GetComponent<GUITexture>();
        if (m_bKeybroad)
        {
            // Zero alpha hides the texture in keyboard mode; the keyboard branch of Update never
            // colours it again.
            Color color = new Color(0, 0, 0, 0);
            m_gui.color = color ;
        }
		
        m_fLastFingerTime = Time.time;
    }

    //---------------------------------------------------------------------------
    public void AdjustResolution(float x,float w)
    {
        //計算轉移成Screen座標 程式判斷用#
    	m_rectGUI = new Rect(x, 0, w, Screen.height - 50);   // 只有Demo---perfect: ( 860 , 720 )
    	m_rectGUI.x = Screen.width * transform.position.x + m_rectGUI.x;
    	m_rectGUI.y = Screen.height * transform.position.y + m_rectGUI.y;
    }
    
    //---------------------------------------------------------------------------
    public void ResetJoystick()
    {
        // Clears the latch, the direction and the tap count together, so the pad reads as
        // untouched.
        m_iLastFingerID = -1;
        m_vec2Position = Vector2.zero;
        m_vec2FingerPos = Vector2.zero;

        guiTexture.color = m_colorNotTouch;
        m_iTapCount = 0;
    }

    //---------------------------------------------------------------------------
    public bool IsFingerDown()
    {
        bool check = (m_iLastFingerID != -1);
        // Syncing the stored time here makes a following IsFingerNewDown return false until a new
        // press stamps m_fFingerTime.
        m_fLastFingerTime = m_fFingerTime;

        return check;
    }

    //---------------------------------------------------------------------------
    public bool IsFingerNewDown()
    {
        // A press at t=2.0 sets m_fFingerTime to 2.0. The first call then returns true and stores
        // 2.0, and later calls return false until the next press.
        bool check = ((m_iLastFingerID != -1) && (m_fLastFingerTime != m_fFingerTime));
        m_fLastFingerTime = m_fFingerTime;

        return check;
    }

    //---------------------------------------------------------------------------
    public void ReleaseFingerDown()
    {
        m_vec2Position = Vector2.zero;
        // Zeroing the window makes the next Update clear the tap count.
        m_fTapLimitTime = 0;
        m_iLastFingerID = -1;
        m_iTapCount = 0;
    }

	//---------------------------------------------------------------------------
    private void LatchedFinger(int _iFingerID)
    {
        // Other fingers are ignored; only the latched one resets the pad.
        if (_iFingerID == m_iLastFingerID)
        {
            // Finger lifted
            ResetJoystick();
        }
    }

    //---------------------------------------------------------------------------
    public void Update()
    {
        //不能碰觸時
        if (m_bTouchable == false)
        {
            // Nothing is updated while disabled, so the pad keeps whatever state it had.
            return;
        }

	//方便test 獨立出來
        if (m_bKeybroad)
        {
            if (m_bButton)
            {
                if (Input.GetButton(m_strButtonKey))
                {
                    // This catches the first frame of a hold. The press is stamped only when the
                    // last release is no older than the last press. Both start at 0, so the first
                    // press counts. Later held frames fail the test.
                    if (m_fFingerReleaseTime >= m_fFingerTime)
                    {
                        m_fFingerTime = Time.time;
                        // Inside the window, the count goes up and the window restarts; otherwise
                        // a new count starts at 1.
                        if (m_fTapLimitTime > 0)
                        {
                            ++m_iTapCount;
                            m_fTapLimitTime = s_TapLimitTime;
                        }
                        else
                        {
                            m_fTapLimitTime = s_TapLimitTime;
                            m_iTapCount = 1;
                        }
                    }

                    // The fixed id 1 stands for the keyboard "finger".
                    m_iLastFingerID = 1;

                }
                else
                {
                    m_iLastFingerID = -1;
                    m_fFingerReleaseTime = Time.time;
                }

            }
            else
            {
		m_vec2Position.x = Input.GetAxisRaw("Horizontal");    // Horizontal
		m_vec2Position.y = Input.GetAxisRaw("Vertical");
		
		if(!isLeft)
		{
		m_vec2Position.x = 0;    // Horizontal
		}

                // There is no first-frame check here. Every frame the button is held restamps the
                // press time, and while the window is open each frame adds a tap without extending
                // the window.
                if (Input.GetButton("Vertical"))
                {
                    m_fFingerTime = Time.time;
                    if (m_fTapLimitTime > 0)
                    {
                        ++m_iTapCount;
                    }
                    else
                    {
                        m_fTapLimitTime = s_TapLimitTime;
                        m_iTapCount = 1;
                    }
                }
            }
            //---------------------------------------------------------------
            if (m_fTapLimitTime > 0)
            {
                // When the window ends, the count is cleared and the timer is clamped to zero.
                m_fTapLimitTime -= Time.deltaTime;
            }
            else
            {
                m_iTapCount = 0;
                m_fTapLimitTime = 0;
            }
        }
	//Android or ios
        else if(isAccelMove)
        {
                // The negated tilt is snapped to -1, 0 or 1, with a dead zone of ±0.25. For
                // example, acceleration.y -0.4 becomes 0.4, which gives 1. Only the direction
                // changes; the finger id is untouched.
                float vy = -Input.acceleration.y;
                
                if(vy < -0.25)
                {
                    vy= -1;
                }else if(vy > 0.25){
                    vy= 1; 
                }else {
                    vy = 0;
                }
                
                m_vec2Position = new Vector2(vy, 0);
        }else{
           m_iIndexCount = Input.touchCount;
           
           bool isInTouch = false ;
		
	       for (int i = 0; i < m_iIndexCount; i++)
	       {
		Touch touch = Input.GetTouch(i);
		
		// touch.position and the area are both in screen pixels; touches outside the area are
		// ignored.
		if (m_rectGUI.Contains(touch.position))
		{
		    isInTouch = true ;
		    switch (touch.phase)
		    {
		        // Began and Moved both latch the finger, stamp the time, reopen the tap window and
		        // set the direction.
		        case TouchPhase.Began:
		            m_iLastFingerID = touch.fingerId;
		            m_vec2FingerPos = touch.position;
		            m_fFingerTime = Time.time;
		            m_fTapLimitTime = s_TapLimitTime;
		 
		            if(isLeft)
		            	m_vec2Position = new Vector2(-1, 0);
		    	    else
		            	m_vec2Position = new Vector2(1, 0);
		            break;

		        case TouchPhase.Moved:
		            m_iLastFingerID = touch.fingerId;
		            m_vec2FingerPos = touch.position;
		            m_fFingerTime = Time.time;
		            m_fTapLimitTime = s_TapLimitTime;
		            if(isLeft)
		            	m_vec2Position = new Vector2(-1, 0);
		    	    else
		            	m_vec2Position = new Vector2(1, 0);
		            break;

		        case TouchPhase.Ended:
		            // The platform's tapCount is added only while the window is open.
		            if (m_fTapLimitTime > 0)
		            {//圈小、跳小、跑小、衝刺時間內（通常伴隨動作）
		                m_iTapCount += touch.tapCount;
		            }
		            // Only the finger this pad latched releases it.
		            if (touch.fingerId != m_iLastFingerID)
		                break;
		            m_iLastFingerID = -1;
		            m_vec2Position = Vector2.zero;
		            m_vec2FingerPos = Vector2.zero;
		            m_vec2FingerPos2 = Vector2.zero;
		            m_fFingerReleaseTime = Time.time;
		       
		            break;

		        case TouchPhase.Canceled:
		            // Unlike Ended, a cancel clears the pad whatever finger it belongs to.
		            m_iLastFingerID = -1;
		            m_vec2Position = Vector2.zero;
		            m_vec2FingerPos = Vector2.zero;
		            m_vec2FingerPos2 = Vector2.zero;
		            m_fFingerReleaseTime = Time.time;
		            Debug.Log("Finger Cancel!");
		            break;
		    }
		}
	    }
	    
	    // If no touch is inside the area this frame, the pad is cleared, so a finger that slides
	    // off releases it. The release time is restamped on every idle frame.
	    if(!isInTouch)
	    {
		    m_iLastFingerID = -1;
		    m_vec2Position = Vector2.zero;
		    m_vec2FingerPos = Vector2.zero;
		    m_vec2FingerPos2 = Vector2.zero;
		    m_fFingerReleaseTime = Time.time;
	    }
		
	    //-------------------------------
            if (m_fTapLimitTime > 0)
            {
                // The timer is not clamped here, so it can go slightly negative; the next Began
                // resets it.
                m_fTapLimitTime -= Time.deltaTime;
            }
            else
            {
                m_iTapCount = 0;
            }

	//  當觸碰觸碰時換色
            if (m_iLastFingerID != -1)
            {
                m_gui.color = m_colorTouch;
            }
            else
            {
                m_gui.color = m_colorNotTouch;
            }
	   }
    }
}
