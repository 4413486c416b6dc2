using UnityEngine;

/// <summary>
/// 新视角摄像机表现组件.
/// 放在每个场景里
/// </summary>
[AddComponentMenu("MELBEVIA/Camera/AreaLimit/ViewLimit")]
public class ViewLimit2 : MonoBehaviour
{
	
	/// <summary>
	/// The m_tf camera focus.-------连接摄像机跟随玩家
	/// </summary>
	public Transform m_tfCameraFocus;
	
	/// <summary>
	/// The m_f camera default distance.------摄像机到人物看向面的距离
	/// </summary>
	[System.NonSerialized]public  float m_fCameraDefaultDistance;
	
	
	/// <summary>
	/// The m_f camera default height.----摄像机的高度
	/// </summary>
	public float m_fCameraDefaultHeight;
	
	/// <summary>
	/// The m_b is follow up.----摄像机会继续跟随人物方向
	/// </summary>
	public bool m_bIsFollowUp;
	
	/// <summary>
	/// The m_rect area.---------摄像机调整的范围
	/// </summary>
	public Rect m_rectArea;
	
	/// <summary>
	/// The m_f fall out buffer.------允许超出范围部分
	/// </summary>
	public float m_fFallOutBuffer = 5; //允许超出范围的位置
	
	/// <summary>
	/// The m_f collider thickness.----碰撞盒的厚度
	/// </summary>
	public float m_fColliderThickness = 5;
	/// <summary>
	/// The outline colour is private, so the gizmo is always green.
	/// </summary>
	private Color m_clrSceneViewDisplayColor = Color.green;

	/// <summary>
	/// Gets the camera distance.
	/// </summary>
	/// <returns>The camera distance.</returns>
	public float GetCameraDistance ()//获得当前的摄像机参数
	{
		// This distance is NonSerialized, so it is not saved with the scene and stays 0 unless set
		// at runtime.
		return m_fCameraDefaultDistance;
	}

	/// <summary>
	/// Gets the camera height.
	/// </summary>
	/// <returns>The camera height.</returns>
	public float GetCameraHeight ()//获得当前的摄像机参数
	{
		return m_fCameraDefaultHeight;
	}

	/// <summary>
	/// Gets the camera follow up.
	/// </summary>
	/// <returns>The camera follow up.</returns>
	public bool GetCameraFollowUp ()//获得当前的摄像机参数
	{
		return m_bIsFollowUp;
	}

	/// <summary>
	/// Gets the camera fouse.
	/// </summary>
	/// <returns>The camera fouse.</returns>
	public Transform GetCameraFouse ()//获得当前的摄像机参数
	{
		return m_tfCameraFocus;
	}


	/// <summary>
	/// Raises the draw gizmos event.
	/// </summary>
	private void OnDrawGizmos ()//画出摄像机的范围
	{
		// The area is outlined in the world XY plane at z=0, ignoring this object's transform. For
		// example, Rect(0,0,20,10) outlines corners (0,0) to (20,10).
		Vector3 vecLeftBottom = new Vector3 (m_rectArea.xMin, m_rectArea.yMin, 0);
		Vector3 vecLeftTop = new Vector3 (m_rectArea.xMin, m_rectArea.yMax, 0);
		Vector3 vecRightBottom = new Vector3 (m_rectArea.xMax, m_rectArea.yMin, 0);
		Vector3 vecRightTop = new Vector3 (m_rectArea.xMax, m_rectArea.yMax, 0);


		Gizmos.color = m_clrSceneViewDisplayColor; //叫我们随时可以直到范围
		Gizmos.DrawLine (vecLeftBottom, vecRightBottom);
		Gizmos.DrawLine (vecRightBottom, vecRightTop);
		Gizmos.DrawLine (vecRightTop, vecLeftTop);
		Gizmos.DrawLine (vecLeftTop, vecLeftBottom);
	}

	private void Start ()//视角控制的初始化设置设计
	{
    
    

	}
}
