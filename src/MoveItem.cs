/*
 * Moves the object every frame and bounces it inside the rectangle whose corners are the two
 * marker objects in x and y.
 */
using UnityEngine;

public class MoveItem : MonoBehaviour 
{
    public GameObject m_gMoveZeroPoint_01;
    public GameObject m_gMoveZeroPoint_02;
    public Vector2 m_v2Speed = Vector2.one;

    private Rect m_rMoveZero = new Rect(0,0,0,0);

    void Start ()
    {
        Vector3 v3Pos = m_gMoveZeroPoint_01.transform.position;
        Vector3 v3Pos2 = m_gMoveZeroPoint_02.transform.position;

        m_rMoveZero = new Rect(Mathf.Min(v3Pos.x, v3Pos2.x), Mathf.Min(v3Pos.y, v3Pos2.y), 
            Mathf.Abs(v3Pos.x - v3Pos2.x), Mathf.Abs(v3Pos.y - v3Pos2.y));
    }

	void Update () 
    {
        // At speed (1, 1) this moves 20 units per second on each of the object's own axes.
        transform.Translate(new Vector3(m_v2Speed.x * Time.deltaTime * 20, 
                                        m_v2Speed.y * Time.deltaTime * 20, 0));

        // Each check forces the sign toward the inside instead of flipping it, so an object that
        // overshoots a bound keeps heading back rather than reversing every frame.
        if(transform.position.x <= m_rMoveZero.xMin) m_v2Speed.x = Mathf.Abs(m_v2Speed.x);
        if (transform.position.x >= m_rMoveZero.xMax) m_v2Speed.x = -1 * Mathf.Abs(m_v2Speed.x);
        if (transform.position.y <= m_rMoveZero.yMin) m_v2Speed.y = Mathf.Abs(m_v2Speed.y);
        if (transform.position.y >= m_rMoveZero.yMax) m_v2Speed.y = -1 * Mathf.Abs(m_v2Speed.y);
	}
}
