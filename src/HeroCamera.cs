/*
 * Places the main camera each LateUpdate relative to the object this component sits on, which it
 * treats as the hero. A horizontal lead offset slides between offsetLeft and offsetRight as a
 * playerController reports facing and velocity, and the camera eases toward the resulting point.
 * Static state is shared by every instance: SetFixed pins the camera to a point, and
 * SetCameraOffset shifts the followed point. SetView stores a ViewLimit2 whose height and follow
 * flag are read on the next LateUpdate.
 */
using UnityEngine;

public class HeroCamera : MonoBehaviour
{
	//以当前目标是否在最底部作为参考
	public static Vector3 s_vecCameraOffset = Vector3.zero;
	
	public float offsetLeft = -4;				//设置左偏移量
	public float offsetRight = 2;				//设置右偏移量
	public float cameraMoveDist_left = 5;		//设置左移动控制距离
	public float cameraMoveDist_right = 5;		//设置右移动控制距离
	public float distance = 15;					//距离（位置调整）

	public bool isFollowUp = false;				//高度是否跟随
	public float height =5;						//设置高度
	
	private float curOffset;					//当前偏移量
	
	private Transform cameraTransform;			//照相机的位置对象
	private Transform target;					//人对象
	
	public static void SetCameraOffset(Vector3 _vec3CameraOffset)
	{
		s_vecCameraOffset = _vec3CameraOffset;
	}
	
	public static Vector3 GetCameraOffset()
	{
		return s_vecCameraOffset;	
	}
	
	public static void ResetCameraOffset()
	{
		s_vecCameraOffset = Vector3.zero;
	}
	
	void Start() 
	{
		if (!cameraTransform && Camera.main) 
		{
			cameraTransform = Camera.main.transform;
		}
		
		if (!cameraTransform) 
		{
			Debug.Log("Please assign a camera to the ThirdPersonCamera script.");
			enabled = false;
		}		
		
		// Clears any offset left in the static field by an earlier instance.
		ResetCameraOffset();
		
		//设定对象
		target = transform;
		curOffset = offsetLeft;

		if (target)
		{
			controller = target.GetComponent<playerController>();
			if (!controller)
			{
				tubController = GetComponent<HeroTubController>();
			}
		}
	}
	
	//--------------------视角成固定视角------------
	private static bool isFixed = false;			//视角设定的标志位
	private static Vector3 s_vFixedPoint;			//照相机的视线方向
	private static bool isFixFinish = false;
	public static void SetFixed( bool setFixed, Vector3 fixedPoint)
	{
		isFixed = setFixed;
		s_vFixedPoint = fixedPoint;
		// Leaving fixed mode sets isFixFinish, so the next follow frame snaps straight to the
		// target instead of easing from the fixed point.
		isFixFinish = !setFixed;
	}
	//--------------------end--------------------
	
	
	//--------------------视线限制--------------
	private float viewDistance;					//相机与人的距离修正
	private float viewHeight;					//相机的高度修正
	//视线限制
	private ViewLimit2 m_ViewLimit;
	private bool isNewView;						//是否为视野变更
	
	//设置视线限制
	public void SetView(ViewLimit2 viewLimit)
	{
		m_ViewLimit = viewLimit;
		isNewView = true;
	}
	
	void ApplyNewView()
	{
		isNewView = false;
		viewHeight = m_ViewLimit.GetCameraHeight();
		isFollowUp = m_ViewLimit.GetCameraFollowUp();
	}
	//--------------------end-------------

	
	//照相机控制
	playerController controller;
	HeroTubController tubController;
	
	//视线跟随
	void setFollow() 
	{	
		if (isFixed)
		{
			cameraTransform.position = s_vFixedPoint;
		}else{
			if (controller)
			{
				//在移动摄像机位置的偏安位置
				if (controller.playerFacing.x < 0)
				{
					if (curOffset > offsetLeft)
					{
						// Moves curOffset toward offsetLeft by |offsetLeft|/cameraMoveDist_left
						// per unit travelled. With -4 and 5, moving left at 5 units/s lowers it by
						// 4 per second, so the full shift takes 5 units of travel; once past the
						// bound it snaps to offsetLeft.
						curOffset -= controller.playerVelovity.x*Time.deltaTime*offsetLeft/cameraMoveDist_left;
					}else{
						curOffset = offsetLeft;
					}
				}else if (controller.playerFacing.x > 0)
				{
					if (curOffset < offsetRight)
					{
						curOffset +=  controller.playerVelovity.x*Time.deltaTime*offsetRight/cameraMoveDist_right;
					}else{
						curOffset = offsetRight;
					}
				}
			}else{
				// Without a playerController the lead is held at offsetLeft.
				curOffset = offsetLeft;
			}

			//相机的位置确定
			Vector3 targetPosition = new Vector3( target.position.x + curOffset, height + viewHeight, target.position.z + distance + viewDistance)
				+ s_vecCameraOffset;
			//视野确保
			if (isFollowUp)
			{
				// Replaces the whole y, so viewHeight and the y of s_vecCameraOffset no longer
				// apply.
				targetPosition.y = target.position.y + height;
			}
			
			if (isFixFinish)
			{
				isFixFinish = false;
				// A Lerp factor of 1 returns targetPosition itself, so this frame jumps.
				cameraTransform.position = Vector3.Lerp(cameraTransform.position, targetPosition, 1);
			}else{
				// Covers 2*deltaTime of the remaining gap per frame, about 3% at 60 fps, which
				// gives exponential easing.
				cameraTransform.position = Vector3.Lerp(cameraTransform.position, targetPosition, Time.deltaTime*2);
			}

		}
	}
	
	// Update is called once per frame
	void LateUpdate() 
	{
		// Runs after all Update calls, so the camera uses the hero's final position for the frame.
		if (isNewView)
		{
			ApplyNewView();
		}		
		
		setFollow();	
	}	
}
