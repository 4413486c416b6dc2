/*
 * Reports whether a virtual button is held and how many quick taps the skill button got. On
 * Android and iPhone, the component is disabled and NGUI's OnPress drives it. On other platforms,
 * the collider is turned off and Update polls the keyboard buttons and axis instead.
 */
using UnityEngine;

public class ButtonCheck : MonoBehaviour {
	
	public enum ButtonType
	{
		leftBtn,rightBtn,jumpBtn,skillBtn
	}
	public ButtonType buttonType;
	
	private bool isBtnDowned = false;

	private int tapCount =0;
	private float m_fTapStartTime = 0.0f;
	private bool  m_bKeybroad = true;
	
	// The timeout in seconds between taps
	private float s_fTapInterval = 0.5f;
	
	public void Awake()
	{
		if(Application.platform == RuntimePlatform.Android
				|| Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_bKeybroad = false;
			enabled = false;
		}
		else
		{
			enabled = true;
			GetComponent<BoxCollider>().enabled = false;
		}
	}
	
	void Update()
	{	
		if(buttonType == ButtonType.skillBtn)
		{
			// A tap counts on the frame Fire2 goes down while the button was up in the last frame.
			// Going 0.5 s without a new tap resets the count, so two presses 0.3 s apart give 2.
			if( m_fTapStartTime + s_fTapInterval <=Time.time)	
				tapCount=0;
				
			if(Input.GetButton("Fire2")&&!isBtnDowned)
			{
				m_fTapStartTime = Time.time;
				tapCount ++;	
			}
		}
		
		
		if(( (buttonType == ButtonType.jumpBtn && Input.GetButton("Jump")) ||
			(buttonType == ButtonType.skillBtn && Input.GetButton("Fire2")) ||
			(buttonType == ButtonType.leftBtn && Input.GetAxisRaw("Horizontal") < 0)||
			(buttonType == ButtonType.rightBtn && Input.GetAxisRaw("Horizontal") > 0)))
			isBtnDowned = true;
		else
			isBtnDowned = false;
	}
	
	void resetTapCount()
	{
		tapCount=0;
	}
	
	void OnPress(bool isPressed)
	{
		if(buttonType == ButtonType.skillBtn)
		{	
			if(isPressed && !isBtnDowned)
			{
				m_fTapStartTime = Time.time;
				tapCount ++;
			
				// Cancelling and re-invoking restarts the 0.5 s reset window on each tap.
				CancelInvoke();
				Invoke("resetTapCount", s_fTapInterval);
			}
		}
		isBtnDowned = isPressed;
	}
	
	public bool IsFingerDown()
	{
		return isBtnDowned;
	}
	
	public int TapCount()
	{
		return tapCount;
	}
}
