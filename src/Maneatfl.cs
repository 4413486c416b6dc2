/*
 * Runs an enemy's attack loop on a timer: every m_fAttackInterval seconds it cross-fades to Attack
 * and, 2.3 seconds later, back to Standby. Start tags it SupperEnemy and draws a random starting
 * phase, so several instances do not attack in step.
 */
using UnityEngine;


public class Maneatfl : MonoBehaviour
{
    private float m_fNextAttackTime = 0;            //Enemy的攻击频率
    public float m_fAttackInterval = 4.5f;          //时间循环
    
    // Use this for initialization
    void Start ()
    {
        gameObject.tag = "SupperEnemy";
        animation["Attack"].speed *= 0.8f;            //播放动画的速度
        animation.Stop();                             //播放动画的状态
        animation.Play("Standby");                    //动画资源文件
        m_fNextAttackTime = UnityEngine.Random.Range(0,m_fAttackInterval);
    }
    
    // Update is called once per frame
    void Update ()
    {
        m_fNextAttackTime += Time.deltaTime;
        if(m_fNextAttackTime >= m_fAttackInterval)
        {
            // Subtracting rather than zeroing keeps the overshoot, so the period does not drift
            // with frame time.
            m_fNextAttackTime -= m_fAttackInterval;
            Attack();
        }
    }
    
    void Attack()
    {
        animation.CrossFade("Attack");
        Invoke("FinishAttack",2.3f);
    }
    
    void FinishAttack()
    {
        animation.CrossFade("Standby");
    }
}
