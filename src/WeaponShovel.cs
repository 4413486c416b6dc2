/*
 * Moves a thrown piece that leaves its holder after a delay. InitShovel stores an index, a delay
 * and a vertical offset; FlyEnabled then detaches the piece and starts spinning its WeaponShovel
 * child. Index 0 slides horizontally in m_iDirection while shifting up or down until the offset is
 * covered. Any other index moves along x while rising, hovers at m_fMaxFlyHight and falls after a
 * random 2 to 4 seconds.
 */
using UnityEngine;

/**********
 * 对road02的章程的控制
 *********/
public class WeaponShovel : MonoBehaviour
{
    
    
    public float m_fTurnSpeed = 1;
    public float m_fMoveSpeed = 1;
    public float m_fFlySpeed = 100;
    
    private bool m_bFlyOut = false;
    
    /// <summary>
    /// Height gained in the FlyUp state, summed per frame from m_v2FlyUp.y.
    /// </summary>
    private float m_fFlyHight = 0;
    private float m_fMaxFlyHight = 45;
    private int m_iIndex = 0;
    // 飞出的方向
    public int m_iDirection = 1;
    
    private Transform m_tWeaponShovel;                      //控制的三角板
    
    /// <summary>
    /// Vertical distance the index-0 piece travels after launch; its sign picks up or down.
    /// </summary>
    private float m_fPosOffset = 0;
    //初始位置
    private bool m_bOffSetPos = true;
    /// <summary>
    /// Distance covered so far toward m_fPosOffset.
    /// </summary>
    private float m_fPosOffsetSetp = 0;
    //飞行的坐标
    private Vector2 m_v2FlyUp;
    
    //章程状态转换
    private enum ShovelState
    {
        e_ShovelState_InHand      = 0,
        e_ShovelState_FlyUp       = 1,
        e_ShovelState_StopInAri   = 2,
        e_ShovelState_FallDown    = 3
    }
    private ShovelState m_State;
    
    
    // Use this for initialization
    void Start ()
    {
        m_tWeaponShovel = transform.FindChild("WeaponShovel");
    }
    
    // Update is called once per frame
    void Update ()
    {
        //起飞后的转向
        if(m_bFlyOut)
        {
            // Spin rate is m_fTurnSpeed times 1500 degrees per second: negative about z for
            // direction 1 and positive otherwise.
            if(m_iDirection == 1)
            {
                m_tWeaponShovel.Rotate(0,0,-m_fTurnSpeed * Time.deltaTime * 1500);
            }
            else
            {
                m_tWeaponShovel.Rotate(0,0,m_fTurnSpeed * Time.deltaTime * 1500);
            }
        }
        //起飞前的运动
        if(m_iIndex == 0 )
        {
            if(m_bFlyOut)
            {
                // Direction 1 moves toward positive x and any other value toward negative x, at
                // m_fMoveSpeed times 10 units per second.
                if(m_iDirection == 1)
                {
                    transform.Translate(m_fMoveSpeed * Time.deltaTime * 10 * m_iDirection, 0 , 0);
                }
                else
                {
                    transform.Translate(-m_fMoveSpeed * Time.deltaTime * 10, 0 , 0);
                }
                if(m_bOffSetPos)
                {
                    // Covers the offset at 50 units per second, so an offset of 10 takes 0.2
                    // seconds; an offset of 0 takes the downward branch and stops after one
                    // frame's step.
                    float speed = 50;
                    if(m_fPosOffset > 0)
                    {
                        transform.Translate(0,Time.deltaTime*speed,0);
                        m_fPosOffsetSetp += Time.deltaTime*speed;
                        
                        if(m_fPosOffsetSetp >= m_fPosOffset)
                        {
                            m_bOffSetPos = false;
                        }
                    }
                    else
                    {
                        transform.Translate(0,-Time.deltaTime*speed,0);
                        m_fPosOffsetSetp -= Time.deltaTime*speed;
                        if(m_fPosOffsetSetp <= m_fPosOffset)
                        {
                            m_bOffSetPos = false;
                        }
                    }
                }
            }
        }
        else
        {
            // m_State stays InHand, which no case handles, until FlyEnabled switches a nonzero
            // index to FlyUp, so the piece holds still until then.
            switch(m_State)
            {
            case ShovelState.e_ShovelState_FlyUp:
                // The extra x and the 0.7 rise are added per frame without Time.deltaTime. Index 2
                // therefore adds 1.25 units per frame, and reaching the 45-unit height takes 65
                // frames.
                transform.Translate(-m_fFlySpeed*Time.deltaTime + m_v2FlyUp.x,m_v2FlyUp.y,0);
                m_fFlyHight += m_v2FlyUp.y;
                if(m_fFlyHight >= m_fMaxFlyHight)
                {
                    StopInAir();
                }
                break;
            case ShovelState.e_ShovelState_StopInAri:
                transform.Translate(-m_fFlySpeed*Time.deltaTime,0,0);
                break;
            case ShovelState.e_ShovelState_FallDown:
                // Falls at m_fMoveSpeed times 60 units per second while still moving along x at
                // the fly speed.
                transform.Translate(-m_fFlySpeed*Time.deltaTime,-m_fMoveSpeed * Time.deltaTime*60,0);
                break;
            }
        }
    }
    
    //初始化章程
    public void InitShovel(float _delayTimeToFly,int _index,float _pos)
    {
        // The piece leaves its parent after _delayTimeToFly seconds; _pos is read only by index 0
        // as the vertical offset to cover.
        m_iIndex = _index;
        Invoke("FlyEnabled",_delayTimeToFly);
        m_fPosOffset = _pos;
        m_fPosOffsetSetp = 0;
        m_bOffSetPos = true;
    }
    
    //起飞
    void FlyEnabled()
    {
        // Unparenting lets the piece move in world space independent of its holder.
        transform.parent = null;
        transform.rotation = new Quaternion(0,0,0,0);
        m_bFlyOut = true;
        if(m_iIndex == 0)
        {
            //不需要飞行
        }
        else
        {
            m_State = ShovelState.e_ShovelState_FlyUp;
            // With index 1 the per-frame x step is 0.85, and each higher index adds 0.4.
            m_v2FlyUp = new Vector2(m_iIndex*0.4f + 0.45f ,0.7f);
        }
    }
    
    //悬空
    void StopInAir()
    {
        m_State = ShovelState.e_ShovelState_StopInAri;
        // The hover lasts a random 2 to 4 seconds before the fall starts.
        Invoke("TimeToFallDown", Random.Range(2f,4f));
    }
    
    //下坠
    void TimeToFallDown()
    {
        m_State = ShovelState.e_ShovelState_FallDown;
    }
    
    //自毁
    void DestroySelf()
    {
        Destroy (gameObject);
    }
}
