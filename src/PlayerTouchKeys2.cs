/*
 * Places the on-screen jump, assist and left/right direction buttons and switches between button
 * steering and accelerometer steering. Start reads the saved mode, caches each button's
 * PlayerTouchPad and calls setControlUI. setControlUI sizes every GUITexture from the screen
 * resolution and then gives each pad an AdjustResolution range. setControl flips the mode, saves
 * it and runs setControlUI again, so both layout and ranges always follow controlState.
 */
using UnityEngine;
[AddComponentMenu("MELBEVIA/Player/ControlKeys")]
public class PlayerTouchKeys2 : MonoBehaviour
{
	//the object of control
	public GameObject m_ObjectDirectLeft;
	public GameObject m_ObjectDirectRight;

    public GameObject m_ObjectJump;
    public GameObject m_ObjectAssist;

	//for control
    [System.NonSerialized]
    public PlayerTouchPad m_touchDirectLeft;
    [System.NonSerialized]
    public PlayerTouchPad m_touchDirectRight;
    [System.NonSerialized]
    public PlayerTouchPad m_touchJump;
    [System.NonSerialized]
    public PlayerTouchPad m_touchAssist;
    private float scaleX;//现在游戏屏幕宽度跟原来设定分辨率的缩放比例
    private float scaleY;//现在游戏屏幕高度跟原来设定分辨率的缩放比例
    private int controlState=0; //0为按钮状态，1为加速计控制
	private string curControlName="button";

	public void Start(){
        // Only a stored value of exactly 1 selects accelerometer mode; any other value, including
        // the default when the key is absent, keeps button mode.
        if(PlayerPrefs.GetInt("ControlMode")==1){
            controlState=1;
        }

        // The pads must be cached before setControlUI runs, because it writes isAccelMove on the
        // left pad and calls AdjustResolution on all four.
        m_touchDirectLeft = m_ObjectDirectLeft.GetComponent<PlayerTouchPad>();
        m_touchDirectRight = m_ObjectDirectRight.GetComponent<PlayerTouchPad>();
        m_touchJump = m_ObjectJump.GetComponent<PlayerTouchPad>();
        m_touchAssist = m_ObjectAssist.GetComponent<PlayerTouchPad>();
        setControlUI();
	}

    private void setControlUI()
    {
        //计算屏幕缩放比例
        scaleX = Screen.width / 480.0f;
        scaleY = Screen.height / 320.0f;

        bool isiPad=false;
        // The aspect ratio is compared with 4:3 within one millionth. For example, 1024x768 gives
        // 1.3333 and counts as iPad, while 960x640 gives 1.5 and does not.
        float ScreenRate = (float)Screen.width/ Screen.height;
        float ipadRate=1024.0f/768.0f;
        Debug.Log("ScreenRate:"+ScreenRate);
        Debug.Log("ipadRate:"+ipadRate);
        if(ScreenRate >= ipadRate-0.000001f && ScreenRate <= ipadRate+0.000001f){
            isiPad=true;
        }

        if (controlState == 0)
        {
            //如果是手动控制跑动方向,isAccelMove变为false
            m_touchDirectLeft.isAccelMove=false;

            if(isiPad){
                // On iPad the layout is designed in 1024x768 units instead, so 2048x1536 gives a
                // scale of 2 on both axes.
                scaleX = Screen.width / 1024.0f;
                scaleY = Screen.height / 768.0f;
                // Width and height both use scaleY, so buttons keep their proportions whatever the
                // aspect ratio; only the x offset uses scaleX.
                m_ObjectAssist.guiTexture.pixelInset = new Rect(-300 * scaleX, 12 * scaleY, 130 * scaleY, 130 * scaleY);
                m_ObjectJump.guiTexture.pixelInset = new Rect(-150 * scaleX, 12 * scaleY, 130 * scaleY, 130 * scaleY);
                m_ObjectDirectLeft.guiTexture.pixelInset = new Rect(-1005 * scaleX, 24 * scaleY, 120 * scaleY, 100 * scaleY);
                m_ObjectDirectRight.guiTexture.pixelInset = new Rect(-860 * scaleX, 24 * scaleY, 120 * scaleY, 100 * scaleY);
            }else{
                // At 960x640 the scale is 2, so the assist inset starts 360 pixels left of its
                // anchor and is 140x140.
                m_ObjectAssist.guiTexture.pixelInset = new Rect(-180 * scaleX, 5 * scaleY, 70 * scaleY, 70 * scaleY);
                m_ObjectJump.guiTexture.pixelInset = new Rect(-90 * scaleX, 5 * scaleY, 70 * scaleY, 70 * scaleY);
                m_ObjectDirectLeft.guiTexture.pixelInset = new Rect(-460 * scaleX, 10 * scaleY, 60 * scaleY, 50 * scaleY);
                m_ObjectDirectRight.guiTexture.pixelInset = new Rect(-370 * scaleX, 10 * scaleY, 60 * scaleY, 50 * scaleY);
            }
        }
        else
        {
            //如果是加速计控制跑动方向,isAccelMove变为true
            m_touchDirectLeft.isAccelMove=true;

            //由于拖放到移动平台，注意设置相对于父游戏物体的位置
            m_ObjectAssist.guiTexture.pixelInset = new Rect(-85 * scaleX, 5 * scaleY, 70 * scaleY, 70 * scaleY);
            // An x offset of minus the full screen width plus 5 scaled units puts jump at the far
            // left edge.
            m_ObjectJump.guiTexture.pixelInset = new Rect(-Screen.width + 5 * scaleX, 5 * scaleY, 70 * scaleY, 70 * scaleY);
            //加速计控制左右跑动的时候
            //设置隐藏左右按键位置
            m_ObjectDirectLeft.guiTexture.pixelInset = new Rect(0, -100, 0, 0);
            m_ObjectDirectRight.guiTexture.pixelInset = new Rect(0, -100, 0, 0);

        }

        //在代码处调用调整touchPad的分辨率
        if (m_touchDirectLeft.isAccelMove)
        {
            m_touchJump.AdjustResolution(-Screen.width,Screen.width / 2f);
            m_touchAssist.AdjustResolution(-Screen.width/2f,Screen.width / 2f);
            m_touchDirectLeft.AdjustResolution(0,0);
            m_touchDirectRight.AdjustResolution(0,0);
        }
        else if (isiPad)
        {
            // These ranges reuse the button offsets in scaleX units; for example, jump gets
            // -150*scaleX to 150*scaleX.
            m_touchJump.AdjustResolution(-150 * scaleX, 150 * scaleX);
            m_touchAssist.AdjustResolution(-Screen.width/2f,Screen.width/2f-150 * scaleX);
            m_touchDirectLeft.AdjustResolution(-Screen.width,150 * scaleX);
            m_touchDirectRight.AdjustResolution(-Screen.width+150 * scaleX,Screen.width/2f-150 * scaleX);
            
        }else{
            m_touchJump.AdjustResolution(-90 * scaleX, 90 * scaleX);
            m_touchAssist.AdjustResolution(-Screen.width/2f,Screen.width/2f-90 * scaleX);
            m_touchDirectLeft.AdjustResolution(-Screen.width,95 * scaleX);
            m_touchDirectRight.AdjustResolution(-Screen.width+95 * scaleX,Screen.width/2f-95 * scaleX);
        }

    }

    /// <summary>
    /// Saving under ControlMode lets Start restore the same mode next time, and rerunning
    /// setControlUI refreshes both the layout and the pad ranges.
    /// </summary>
    public void setControl()
    {
        if (controlState == 0)
        {
            PlayerPrefs.SetInt("ControlMode", 1);
            controlState = 1;
			curControlName="accel";

            setControlUI();

        }else{
            PlayerPrefs.SetInt("ControlMode", 0);
            controlState = 0;
			curControlName="button";

            setControlUI();

        }
		
    }

}
