/*
 * Moves the object along a circle around a center point each frame, driven by an angle in radians
 * that SetNowAngle can seed. The axis picks the plane. Around Y, the height can instead follow one
 * or two lines set by SetSlop_1 and SetSlop_2. Center and radius come from m_gRotateCenter in
 * Start, or from SetRotate.
 */
using UnityEngine;

public class RotateItem : MonoBehaviour 
{
    public enum RotateAxis
    {
        e_RotateAxis_X,
        e_RotateAxis_Y,
        e_RotateAxis_Z
    };

    public bool m_bClockwise;       //順時針
    public RotateAxis m_RotateAxis = RotateAxis.e_RotateAxis_Z;
    public GameObject m_gRotateCenter;
    public float m_fSpeed = 1;

    private float m_fSlope01 = 0;
    private float m_fLineB01 = 0;
    private float m_fSlope02 = 0;
    private float m_fLineB02 = 0;
    private float m_fNowAngle;

    private Vector3 m_v3SlopePoint01 = Vector3.zero;
    private Vector3 m_v3SlopePoint02 = Vector3.zero;
    private float m_fPI2 = Mathf.PI * 2;
    private Vector3 m_v3MoveCenter = Vector3.zero;
    private float m_fRadius = 1;

	void Start () 
    {
		if(m_gRotateCenter)
		{
	        m_v3MoveCenter = m_gRotateCenter.transform.position;
			// Without a center object, the defaults of world origin and radius 1 stay. When a
			// center object is set, this overwrites any SetRotate call made before Start.
			m_fRadius = Vector3.Distance(transform.position, m_v3MoveCenter);
		}
    }

	void Update () 
    {
        CircularMove();
	}

    void CircularMove()
    {
        if (m_bClockwise)
        {
            // The angle moves a fixed 0.03 × m_fSpeed radians per frame, not scaled by frame time,
            // so at speed 1 a full turn takes about 210 frames. On the frame the angle wraps, it
            // does not advance.
            if (m_fNowAngle >= m_fPI2)
                m_fNowAngle -= m_fPI2;
            else
                m_fNowAngle += m_fSpeed * 0.03f;
        }
        else
        {
            if (m_fNowAngle <= 0)
                m_fNowAngle += m_fPI2;
            else
                m_fNowAngle -= m_fSpeed * 0.03f;
        }

        if (m_RotateAxis == RotateAxis.e_RotateAxis_X)
        {
            transform.position = new Vector3(
                0,
                Mathf.Sin(m_fNowAngle) * m_fRadius,
                Mathf.Cos(m_fNowAngle) * m_fRadius) + m_v3MoveCenter;
        }
        else if (m_RotateAxis == RotateAxis.e_RotateAxis_Y)
        {
            Vector3 v3Pos = new Vector3(
                Mathf.Sin(m_fNowAngle) * m_fRadius,
                0,
                Mathf.Cos(m_fNowAngle) * m_fRadius) + m_v3MoveCenter;

            // A slope of exactly 0 means no line, and the first line replaces the height. With
            // slope 0.5, b 1 and x 2 the height is 2. A second line with slope 1, b 0 and z 4
            // makes it (2 + 4) / 2 = 3.
            if (0 != m_fSlope01)
            {
                v3Pos.y = m_fSlope01 * v3Pos.x + m_fLineB01;

                if (0 != m_fSlope02)
                {
                    v3Pos.y = (v3Pos.y + (m_fSlope02 * v3Pos.z + m_fLineB02)) / 2;
                }
            }
            transform.position = v3Pos;
        }
        else if (m_RotateAxis == RotateAxis.e_RotateAxis_Z)
        {
            transform.position = new Vector3(
                Mathf.Sin(m_fNowAngle) * m_fRadius,
                Mathf.Cos(m_fNowAngle) * m_fRadius,
                0) + m_v3MoveCenter;
        }
    }

    public void SetSlop_1(Vector3 _v3SlopePoint, float _slop, float _fB)
    {
        m_v3SlopePoint01 = _v3SlopePoint;
        m_fSlope01 = _slop;
        m_fLineB01 = _fB;
    }

    public void SetSlop_2(Vector3 _v3SlopePoint, float _slop, float _fB)
    {
        m_v3SlopePoint02 = _v3SlopePoint;
        m_fSlope02 = _slop;
        m_fLineB02 = _fB;
    }

    public void SetNowAngle(float _angle)
    {
        this.m_fNowAngle = _angle;
    }

    public void SetRotate(Vector3 _v3Center, float _fDis, float _speed)
    {
        this.m_v3MoveCenter = _v3Center;
        this.m_fRadius = _fDis;
        this.m_fSpeed = _speed;
    }
}
