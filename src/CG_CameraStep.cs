/*
 * Holds inspector-set settings for one CG camera step: a camera type, a look-at target, a timeout,
 * distance and angle smoothing, and a shake angle and period. It declares only fields and no
 * behaviour of its own.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/CG/CameraStep")]
public class CG_CameraStep : MonoBehaviour
{
    /// <summary>
    /// Unity saves enum fields by their integer value, so renumbering these would change saved
    /// selections.
    /// </summary>
    public enum eCGCameraType                                                       // CG摄像机的类型
    {
        e_CGCameraType_Normal                   = 0,                                    // 不动的摄像机
        e_CGCameraType_Shade                    = 1,                                    // 晃动的摄像机
        e_CGCameraType_Imme                     = 2,                                    // 瞬切摄像机
    }

    /// <summary>
    /// A new component starts as e_CGCameraType_Normal, the zero value.
    /// </summary>
    public eCGCameraType                        m_eCameraType;

    public Transform                            m_tfCGCameraMoveLookTo;            // 摄像机看朝向目标

    public float                                m_fCGCameraTimeOut          = 5.0f;         // 摄像机推镜超时
    public float                                m_fCGCameraMoveDistanceSmoothing = 5.0f;// 摄像机移动距离平滑度
    public float                                m_fCGCameraMoveAngleSmoothing = 1.0f;   // 摄像机移动角度平滑度
    public float                                m_fCGCameraShadeAngleOffset = 3.0f;     // 抖动的角度
    public float                                m_fCGCameraShakeTimeCounter = 3.0f;     // 抖动的周期--秒
}
