/*
 * Moves an enemy straight up and down between the heights of two child markers. Every
 * m_fAttackInterval seconds it plays Attack once while tweening down for 1.5 seconds, then loops
 * Climb while tweening back up for 2 seconds. Start places it at the top point and tags it
 * SupperEnemy.
 */
using UnityEngine;

/*************
 * sapder敌人
 ***********/
public class Spider : MonoBehaviour
{
    private float m_fNextAttackTime = 0;                        //攻击频率时间
    public float m_fAttackInterval = 5.0f;                      //时间循环
    private Vector3 m_v3MoveDownPoint = Vector3.zero;           //攻击打击的点
    private Vector3 m_v3MoveTopPoint = Vector3.zero;            //发起攻击的点
    // Use this for initialization
    void Start ()
    {
        Vector3 myPos = transform.position;
        // Both points share the start x and keep z at zero, so the motion is purely vertical at z
        // zero.
        m_v3MoveTopPoint.x = m_v3MoveDownPoint.x = myPos.x;
        m_v3MoveTopPoint.y = transform.FindChild("MoveTopPoint").position.y;
        m_v3MoveDownPoint.y = transform.FindChild("MoveDownPoint").position.y;
        transform.position = m_v3MoveTopPoint;
        
        gameObject.tag = "SupperEnemy";
    }
    
    // Update is called once per frame
    void Update ()
    {
        m_fNextAttackTime += Time.deltaTime;
        if(m_fNextAttackTime >= m_fAttackInterval)
        {
            // Zeroing drops any overshoot. The timer keeps counting during the 3.5 second descent
            // and climb, so by default a new drop starts 5 seconds after the last one began.
            m_fNextAttackTime = 0;
            ClimbDown();
        }
    }
    
    /// <summary>
    /// The Invoke hands over to ClimbUp exactly when the 1.5 second downward tween ends.
    /// </summary>
    void ClimbDown()
    {
        animation.wrapMode = WrapMode.Once;
        animation.CrossFade("Attack");
        iTween.MoveTo(gameObject,m_v3MoveDownPoint , 1.5f);
        Invoke("ClimbUp",1.5f);
    }
    
    void Attack()
    {
        animation.wrapMode = WrapMode.Once;
        animation.CrossFade("Attack");
        Invoke("ClimbUp",0.6f);
    }
    
    void ClimbUp()
    {
        animation.wrapMode = WrapMode.Loop;
        animation.CrossFade("Climb");
        iTween.MoveTo(gameObject,m_v3MoveTopPoint , 2.0f);
    }
}
