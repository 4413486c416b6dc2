using UnityEngine;

//  Follows  the  player  as    they  jump  and  run.
// Requirements: Only move within View
// Use: Positon the camera alittle up and back at the start of the game
[AddComponentMenu("MELBEVIA/Camera/CameraScrolling")]
public class CameraScrolling : MonoBehaviour {
	// Distance is how far back the camera is from the player
	[System.NonSerialized]
	public float                                m_fDistance;

    // Height is how high up the camera is when looking at the player.
	public float                                m_fHeight = 2.0f;

	// Camera smoothing
	// Time = 1 / deltaTime.Multiply
	public float                                m_fSmoothing = 5.0f;

	// CameraTarget
    private Transform                           m_tfTarget;
    private bool m_bTargetLock = true;

    // 关卡视角限制
    public GameObject[]                         m_objViewLimitList;
    public int                                  m_iViewLimitIndex;
    private ViewLimit                 m_ViewLimit;
    private Rect                                m_rectViewBounds;

    // 目标额外属性
    private RigidbodyInterpolation              m_InterpolationSetting;
    private ArgsCameraTarget                                  m_CameraTargetAttributes;

    // 目标Rigidbody
    private HeroController                        m_TargetPlatformerController;
	private Rigidbody                           m_TargetRigidbody;

    // Lock the camera moving
    public static bool                          s_bCameraUpdate = true;
	// CameraOffset
	public static Vector3                       s_vecCameraOffset = Vector3.zero;

    // Methods for set CameraOffset
    public static void SetCameraOffset(Vector3  _vec3CameraOffset)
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
	
	// Use this for initialization
	public void Start () {
		// With an empty list, SetView is never called, so the bounds keep their default Rect.
		if (m_objViewLimitList.Length <= 0)
		{
			Debug.LogError("No ViewLimit!!!!!");
			return;
		}
		
		SetView(m_iViewLimitIndex);
	}

    public void SetView(int _iIndex)
    {
        // Rejects any index at or past the end of the list. With 3 entries, index 3 is refused and
        // the current view stays.
        if (_iIndex + 1 > m_objViewLimitList.Length)
        {
            Debug.LogError("ViewLimit Overflow!!!!");
            return;
        }

        m_iViewLimitIndex = _iIndex;
        // The listed object must carry a ViewLimit component.
        m_ViewLimit = m_objViewLimitList[m_iViewLimitIndex].GetComponent<ViewLimit>();

        m_fDistance = m_ViewLimit.GetCameraDistance();
        m_rectViewBounds = m_ViewLimit.m_rectArea;

        // The distance and bounds are replaced first, so the snap inside SetTarget uses this
        // view's values.
        if (null != m_ViewLimit.GetCameraFouse())
        {
            SetTarget(m_ViewLimit.GetCameraFouse(), true);
        }
    }

    public void SetTarget(Transform _tfTarget, bool _bSnap)
    {
        // Give the outgoing target back the interpolation it had before it became the target.
        if (m_tfTarget)
        {
            // Restore previous target's Rigidbody interpolation
            Rigidbody rigidbody = m_tfTarget.GetComponent<Rigidbody>();
            if (rigidbody)
            {
                rigidbody.interpolation = m_InterpolationSetting;
            }
        }

        m_tfTarget = _tfTarget;
        
        if (m_tfTarget)
        {
            // Save m_TargetRiginidbody info
            if (m_tfTarget.GetComponent<Rigidbody>())
            {
		        Rigidbody targetRigidbody = m_tfTarget.GetComponent<Rigidbody>();
                m_InterpolationSetting = targetRigidbody.interpolation;
                // Interpolate keeps the body's drawn position smooth between physics steps, so the
                // per-frame camera does not jitter.
                targetRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            }

            // Save CameraTarget attr
            m_CameraTargetAttributes = m_tfTarget.GetComponent<ArgsCameraTarget>();

	        // Save Standared Controller info
            m_TargetPlatformerController = m_tfTarget.GetComponent<HeroController>();

	        // Save Rigidbody info
	        m_TargetRigidbody = m_tfTarget.GetComponent<Rigidbody>();
        }

        // snap to goal, its z flipped as LateUpdate does
        if (_bSnap)
            transform.position = Vector3.Scale(GetGoalPosition(), new Vector3(1.0f, 1.0f, -1.0f));
    }

    public void SetTarget(Transform _tfTarget)
    {
        SetTarget(_tfTarget, false);
    }

    // lock the camera moving
    private static void LockCameraPosition(bool _bFlag)
    {
        s_bCameraUpdate = _bFlag;
    }

	// Update is called once per frame
	void LateUpdate ()
    {
        // This flag is static, so clearing it freezes every CameraScrolling at once.
        if (s_bCameraUpdate)
        {
            Vector3 vecGoalPosition = GetGoalPosition();
            // The goal z changes sign here. Target z 0 with distance 10 and modifier 1 gives a
            // goal z of -10, so the camera heads to z 10.
            vecGoalPosition.z = -vecGoalPosition.z;
            // Lerp clamps t to 0..1. At 60 fps with smoothing 5, t is about 0.083, so the camera
            // closes about 8% of the gap each frame. Below 5 fps, t reaches 1 and the camera jumps
            // straight to the goal.
            transform.position = Vector3.Lerp(transform.position, vecGoalPosition, Time.deltaTime * m_fSmoothing);
        }
    }

	public Vector3 GetGoalPosition()
	{
		if (!m_tfTarget)
        {
			return transform.position;
        }

        // Without ArgsCameraTarget, a zero max look-ahead clamps the look-ahead to nothing.
        float fArgsCameraTargetHeightOffset = m_fHeight;
        float fArgsCameraTargetDistanceModifier = 1.0f;
        float fArgsCameraTargetVelocityLookAhead = 0.0f;
        Vector2 vec2ArgsCameraTargetMaxLookAhead = new Vector2(0.0f, 0.0f);

        if (m_CameraTargetAttributes)
        {
            fArgsCameraTargetHeightOffset = m_CameraTargetAttributes.m_fHeightOffset;
            fArgsCameraTargetDistanceModifier = m_CameraTargetAttributes.m_fDistanceModifier;
            fArgsCameraTargetVelocityLookAhead = m_CameraTargetAttributes.m_fVelocityLookAhead;
            vec2ArgsCameraTargetMaxLookAhead = m_CameraTargetAttributes.m_vec2MaxLookAhead;
        }

        Vector3 vecGoal = m_tfTarget.position + s_vecCameraOffset + new Vector3(0.0f, fArgsCameraTargetHeightOffset, -m_fDistance * fArgsCameraTargetDistanceModifier);
		

		
		
        // Check CameraLookAhead
		Vector3 vecVelocity = Vector3.zero;
		
		if (m_TargetRigidbody)
		{
			vecVelocity = m_TargetRigidbody.velocity;
		}
		
		// The controller's velocity overrides the Rigidbody's when both are present.
		if (m_TargetPlatformerController)
		{
	        vecVelocity = m_TargetPlatformerController.GetVelocity();
		}
		
        // Velocity x 8 with look-ahead 0.5 gives 4, which a max of 3 clamps to 3. Zeroing z keeps
        // look-ahead from changing the distance.
        Vector3 vecLookAheadOffset = vecVelocity * fArgsCameraTargetVelocityLookAhead;
        vecLookAheadOffset.x = Mathf.Clamp(vecLookAheadOffset.x, -vec2ArgsCameraTargetMaxLookAhead.x, vec2ArgsCameraTargetMaxLookAhead.x);
        vecLookAheadOffset.y = Mathf.Clamp(vecLookAheadOffset.y, -vec2ArgsCameraTargetMaxLookAhead.y, vec2ArgsCameraTargetMaxLookAhead.y);
        vecLookAheadOffset.z = 0.0f;

		vecGoal += vecLookAheadOffset;
		
		
		
		
		
        // keep camera within level limits
        // 1.Push back
        Vector3 vecPushBackOffset = Vector3.zero;
        // The camera is moved to the goal so viewport conversions measure the goal view. It is
        // moved back before returning because LateUpdate lerps from the real position.
        Vector3 vecPushBackOldPosition = transform.position;
        transform.position = vecGoal;

        // Pushing back to the right side
        Vector3 vecTargetViewportPoint = camera.WorldToViewportPoint(m_tfTarget.position);
        Vector3 vecTempRightBottom = camera.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, vecTargetViewportPoint.z));

        // Min with 0 only pushes left or down. A right edge at 12 against xMax 10 gives -2.
        vecPushBackOffset.x = Mathf.Min(m_rectViewBounds.xMax - vecTempRightBottom.x, 0.0f);
        vecPushBackOffset.y = Mathf.Min(m_rectViewBounds.yMax - vecTempRightBottom.y, 0.0f);
        vecGoal += vecPushBackOffset;
        // Applied before the opposite corner is measured, so that check already sees this push.
        transform.position = vecGoal;

        // Pushing back to the left side
        Vector3 vecTempLeftUp = camera.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, vecTargetViewportPoint.z));

        // Max with 0 only pushes right or up. Because it runs last, the min edge wins when the
        // view is larger than the bounds.
        vecPushBackOffset.x = Mathf.Max(m_rectViewBounds.xMin - vecTempLeftUp.x, 0.0f);
        vecPushBackOffset.y = Mathf.Max(m_rectViewBounds.yMin - vecTempLeftUp.y, 0.0f);
        vecGoal += vecPushBackOffset;
        transform.position = vecPushBackOldPosition;

        return vecGoal;
    }
}
