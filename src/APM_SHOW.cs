/*
 * Counts touch presses and shows them as actions per minute in a draggable on-screen window.
 * Update adds frame time and counts each new touch into a running total. While a timed window is
 * on, it also keeps a separate count and time. The window's buttons start a timed window through
 * ActiveSpecialApmCounter, which resets those values. DoInfoWindow shows both rates and keeps the
 * highest timed-window rate.
 */
using UnityEngine;


[AddComponentMenu("MELBEVIA/Tools/APM")]//執行上面
public class APM_SHOW :MonoBehaviour
{
    //************************************************
	private int	m_iTouchCount;///now count
	
	/// <summary>
	/// Counts only touches made while a timed window is on, and is reset to zero each time a window
	/// starts.
	/// </summary>
	private int	m_iSpecialTouchCount;//special count
	private bool m_bSpecialAPMOn;

	private float m_fTime;//now time
	/// <summary>
	/// Seconds left in the current timed window, counted down in Update.
	/// </summary>
	float m_fSpecialTouchTimeCounter;
	/// <summary>
	/// Seconds that actually passed while the window was on; this is the divisor for the
	/// timed-window rate.
	/// </summary>
	float m_fSpecialTime;//time

	/// <summary>
	/// Highest timed-window rate seen since the last window was started.
	/// </summary>
	float m_fMaxAPM;
	
   //************************************************ 
    public Rect m_rectInfoBroadSize = new Rect(0, 0, 800, 50);//內部繪圖 要求的觸控大小(觸控大小要自動演算 對於螢幕大小)

    //---------------------------------
    private void Update()
    {
	    	m_fTime += Time.deltaTime;

		//--檢查是否還在計時--//
		if(m_fSpecialTouchTimeCounter <= 0)//結束
		{
			m_bSpecialAPMOn = false;
		}
		else//檢查
		{
			// The countdown runs before the flag is checked, so the flag is cleared on the frame
			// after the counter reaches zero or less.
			m_fSpecialTouchTimeCounter -= Time.deltaTime;//進行倒數處理
			if(m_bSpecialAPMOn)//如果被開啟
			{
				m_fSpecialTime += Time.deltaTime;//偷偷一直計再算 就是其實真實進行時間
			}
		}

		//--APM的touch計算--//
		int  iCount = Input.touchCount;
		for(int i=0 ; i<iCount ; ++i)
		{
			// Only the Began phase counts, so a finger that stays down adds one touch, not one per
			// frame.
			if(Input.touches[i].phase == TouchPhase.Began)//鍵值按下時
			{
				++m_iTouchCount ;
				if(m_bSpecialAPMOn)
				{
					++m_iSpecialTouchCount ;	
				}
			}
		}
    }
    
    //---------------------------------
    void ActiveSpecialApmCounter(float _fSecends)//啟動
    {
    	m_fMaxAPM = 0;
		m_iSpecialTouchCount = 0;
		m_fSpecialTime = 0;
    	m_fSpecialTouchTimeCounter = _fSecends;
		m_bSpecialAPMOn = true;
	}
	
    //---------------------------------/////////////////////////////執行視窗繪圖-------------------
    void OnGUI()
    {
        // The returned rect carries any drag the user made. With a 1280-wide screen and an
        // 800-wide window, x is clamped to 0..480, so the window stays fully on screen.
        m_rectInfoBroadSize = GUILayout.Window(0, m_rectInfoBroadSize, DoInfoWindow,"MELBEVIA Demo InfoBroad");//"視窗名稱
         
        m_rectInfoBroadSize.x = Mathf.Clamp(m_rectInfoBroadSize.x,0,Screen.width-m_rectInfoBroadSize.width);
        m_rectInfoBroadSize.y = Mathf.Clamp(m_rectInfoBroadSize.y,0,Screen.height-m_rectInfoBroadSize.height);
    }
    
    //---------------------------------
    void DoInfoWindow(int _iWindowID)
    {
    	//------新計算式----------
    	GUILayout.BeginHorizontal("APM");
    	//--一般變數顯示--
	GUILayout.Label("Click:"+m_iTouchCount+
		" Click APM:"+(m_iTouchCount/m_fTime*60));
    	//--特別變數顯示--
	GUILayout.Label("*"+m_bSpecialAPMOn+
		"*ExClick:"+m_iSpecialTouchCount+
		" ExClickAPM:"+((m_iSpecialTouchCount/m_fSpecialTime)*60.0));
    	
    	//--特別最大值計算--
    	if((m_iSpecialTouchCount/m_fSpecialTime*60) > m_fMaxAPM)
    	{
    		// The rate is touches per second times 60. For example, 12 touches in 4 s gives
    		// 12/4*60 = 180, which is stored only if it beats the current maximum.
    		m_fMaxAPM = (m_iSpecialTouchCount/m_fSpecialTime*60);
    	}
    	//--------tool bar---------
	if(GUILayout.Button("3s"))
		ActiveSpecialApmCounter(3);
	if(GUILayout.Button("5s"))
		ActiveSpecialApmCounter(5);
	if(GUILayout.Button("10s"))
		ActiveSpecialApmCounter(10);
	if(GUILayout.Button("30s"))
		ActiveSpecialApmCounter(30);
	if(GUILayout.Button("60s"))
		ActiveSpecialApmCounter(60);
	//button之後在顯示
	GUILayout.Label(m_fMaxAPM.ToString());
	
    	GUILayout.EndHorizontal();
    }
}
