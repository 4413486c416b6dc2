/*
 * Drives an enemy that bobs up and down between two child marker points. It rests at the bottom,
 * climbs, brakes to a halt near the top, waits, then drops back. Start measures the movement
 * rectangle and braking values once, and ReInstanll resets health, position and flags for each
 * life. Update runs Move only while m_bActive is set. BeHurt, FinishBeHurt, Death and FinishDeath
 * take the bird out of the movement states on Invoke timers and end in Rebirth, from which Update
 * calls ReInstanll when m_bCanRebirth is set and the player is far enough away.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]

public class Enemy_Balloonbird : MonoBehaviour
{
    /// <summary>
    /// Only the first four states let Move run and let BeHurt apply damage; the last three park the
    /// bird until a timer or a respawn moves it on.
    /// </summary>
    public enum BalloonbirdState
    {
        e_BalloonbirdStateIsGrounded = 0,
        e_BalloonbirdStateFlyUp,
        e_BalloonbirdStateOnAir,
        e_BalloonbirdStateFlyDown,
        e_BalloonbirdStateBeHurt,
        e_BalloonbirdStateDying,
        e_BalloonbirdStateRebirth,
    }

    /// <summary>
    /// Sign of vertical travel: -1 descends and 1 climbs; ReInstanll sets it to -1, so each life
    /// starts by heading down.
    /// </summary>
    public int m_iMoveDirection = 1;
    public float m_fSpeed = 25;
    /// <summary>
    /// Seconds of rest at the top and at the bottom of the cycle, counted by m_fStopTimeStep in
    /// Move.
    /// </summary>
    public float m_fOnTopStopTime = 0.3f;
    public float m_fOnLandStopTime = 2.5f;
    public bool m_bCanRebirth = false;
    /// <summary>
    /// Rebirth waits until the player is farther than x or y from the bird on at least one axis.
    /// </summary>
    public Vector2 m_v2RebirthDisForPlayer = new Vector2(400.0f, 400.0f);
    public int m_iHealth = 1;
    public float m_fDeathFlyOutTime = 1.0f;

    BalloonbirdState m_BridState = BalloonbirdState.e_BalloonbirdStateIsGrounded;
    int m_iCurrentHealth = 1;
    Vector3 m_v3SpawnPos = Vector3.zero;
    Rect m_rMoveSpace;
    bool m_bStopTime;
    Vector3 m_v3MoveStep;
    /// <summary>
    /// Speed lost so far while braking; it is zeroed when the bird halts at the top.
    /// </summary>
    Vector2 m_v2SlowSpeed = new Vector2(0, 0);
    bool m_bSlowMoveTime;
    float m_fSlowTimeDistance = 8.0f;
    Vector2 m_v2SlowStep;
    float m_fStopTimeStep;
    public GameObject m_gBeAttackEffect = null;
    bool m_bActive = false;


    Transform m_player;
    void Start()
    {
        //初始化移动行为
        Transform limitPoint1 = transform.FindChild("MoveLimitPoint_01");
        Transform limitPoint2 = transform.FindChild("MoveLimitPoint_02");
        // The rectangle spans the two markers whatever their order, e.g. markers at y 50 and 10
        // give yMin 10 and height 40.
        m_rMoveSpace = new Rect(Mathf.Min(limitPoint1.position.x, limitPoint2.position.x), Mathf.Min(limitPoint1.position.y, limitPoint2.position.y), Mathf.Abs(limitPoint2.position.x - limitPoint1.position.x), Mathf.Abs(limitPoint2.position.y - limitPoint1.position.y));
        // Speed in units per second; Move scales it by each frame's deltaTime.
        m_v3MoveStep = new Vector3(0, m_fSpeed, 0);
        // The top quarter of the height is the braking zone. With height 40 this is 10 units, and
        // with speed 25 the step below works out to 25*25/(2*10) = 31.25 per second each second,
        // so the bird stops after 0.8 s, having covered those 10 units.
        m_fSlowTimeDistance = m_rMoveSpace.height * 0.25f;
        // Deceleration per second, taken so the speed falls to zero over the braking zone; x step
        // is 0 here, which makes the x part 0/0 (NaN) but x is never used.
        m_v2SlowStep = new Vector2(m_v3MoveStep.x / (m_fSlowTimeDistance / m_v3MoveStep.x) * 0.5f, m_v3MoveStep.y / (m_fSlowTimeDistance / m_v3MoveStep.y) * 0.5f);
        // Spawning just above the floor lets Move's first frames carry the bird below yMin and
        // into the ground wait.
        transform.position = new Vector3(transform.position.x, m_rMoveSpace.yMin + 0.2f, transform.position.z);
        m_v3SpawnPos = transform.position;
        // A Player-tagged object must exist at Start, because every distance test reads it.
        m_player = GameObject.FindWithTag("Player").transform;
         
        //初始化攻击行为
        EnemyAttack attack = transform.FindChild("EnemyAttack").GetComponent<EnemyAttack>();
        attack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None, EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1, EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1);

        //调整动画播放速度
        animation["Death"].speed *= 0.8f;
        animation["FlyDown"].speed *= 0.2f;

        //初始化
        ReInstanll();
    }

    void ReInstanll()
    {
        // Direction -1 points the first movement of each life downward.
        m_iMoveDirection = -1;
        m_iCurrentHealth = m_iHealth;
        transform.position = m_v3SpawnPos;

        animation.Stop();
        animation.Play("Breath");

        m_bActive = false;
        // Turns back on the collider that BeHurt switched off.
        GetComponent<BoxCollider>().enabled = true;

        // Fades alpha back to full over 0.1 s.
        iTween.FadeTo(gameObject, 1.0f, 0.1f);
        m_BridState = BalloonbirdState.e_BalloonbirdStateIsGrounded;

        // The bird starts active if the player is within range on either axis; otherwise it stays
        // off until SetActive is called.
        m_bActive = Mathf.Abs(transform.position.x - m_player.position.x) <= m_v2RebirthDisForPlayer.x || Mathf.Abs(transform.position.y - m_player.position.y) <= m_v2RebirthDisForPlayer.y;

        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = true;
        }
    }

    void SetActive(bool _enabled)
    { 
        m_bActive = _enabled;
    }

    void Update()
    {
        // While inactive, only the respawn test runs. Death and FinishDeath leave m_bActive as it
        // is, so this test applies only once the bird has also been made inactive.
        if (!m_bActive)
        {
            if (m_bCanRebirth && m_BridState == BalloonbirdState.e_BalloonbirdStateRebirth)
            {
                // Far on either axis, the mirror of the near test in ReInstanll.
                if (Mathf.Abs(transform.position.x - m_player.position.x) > m_v2RebirthDisForPlayer.x || Mathf.Abs(transform.position.y - m_player.position.y) > m_v2RebirthDisForPlayer.y)
                {
                    ReInstanll();
                }
            }
            return;
        }

        Move();
    }

    public void BeHurt(int _subBlood)
    {
        // Damage lands only on a living bird in a movement state, so hits during the flash, while
        // dying or during rebirth are ignored.
        if (m_iCurrentHealth > 0 && GetCanBeHurt())
        {
            m_BridState = BalloonbirdState.e_BalloonbirdStateBeHurt;

            m_iCurrentHealth -= _subBlood;
            animation.CrossFade("BeAttack");

            // Drops any pending Invoke on this component before FinishBeHurt is scheduled below.
            CancelInvoke();

            //自己碰撞盒关闭
            BoxCollider collider = GetComponent<BoxCollider>();
            // The collider stays off until FinishBeHurt, which blocks further hits during the
            // flash.
            collider.enabled = false;

            if (m_gBeAttackEffect)
            {
                // The effect spawns 6 units up and 2 along z, is turned 90 degrees about x and is
                // destroyed after 2 s.
                Vector3 effectPos = new Vector3(transform.position.x, transform.position.y + 6, transform.position.z + 2);
                GameObject effectIns = Instantiate(m_gBeAttackEffect, effectPos, new Quaternion(0, 0, 0, 0)) as GameObject;
                effectIns.transform.Rotate(90, 0, 0);
                Destroy(effectIns, 2);
            }

            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                r.material.color = Color.red;
            }

            // The red tint lasts for the BeAttack clip plus 0.3 s.
            Invoke("FinishBeHurt", animation["BeAttack"].length + 0.3f);
        }
    }

    bool GetCanBeHurt()
    {
        if (m_BridState == BalloonbirdState.e_BalloonbirdStateIsGrounded ||
            m_BridState == BalloonbirdState.e_BalloonbirdStateFlyUp ||
            m_BridState == BalloonbirdState.e_BalloonbirdStateOnAir ||
            m_BridState == BalloonbirdState.e_BalloonbirdStateFlyDown)
            return true;
        return false;
    }

    public void FinishBeHurt()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.material.color = new Color(1, 1, 1, 1);
        }

        //调用死亡
        if (m_iCurrentHealth <= 0)
        {
            Death();
        }
        else
        {
            // A survivor always resumes by descending from wherever it was hit. The stop and
            // braking flags are cleared so Move does not pick up a half-finished wait or brake.
            m_BridState = BalloonbirdState.e_BalloonbirdStateFlyDown;
            m_iMoveDirection = -1;
            m_fStopTimeStep = 0;
            m_bStopTime = false;
            m_bSlowMoveTime = false;

            //自己碰撞盒打开
            BoxCollider collider = GetComponent<BoxCollider>();
            collider.enabled = true;

            animation.Stop();
            animation.CrossFade("FlyDown");
            animation.CrossFadeQueued("Breath", 0.2f, QueueMode.CompleteOthers);
        }
    }

    public void Death()
    {
        m_BridState = BalloonbirdState.e_BalloonbirdStateDying;
        animation.CrossFade("Death");

        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.material.color = new Color(1, 1, 1, 1);
        }

        // The named iTween path is shifted so its first point sits on the bird, and the current
        // position is put in front of it. For example, points (0,0) and (10,20) with the bird at
        // (100,50) give (100,50), (100,50), (110,70). The z values come from the named path
        // unchanged, and the path needs at least one point.
        Vector3[] v3s = iTweenPath.GetPath("BalloonbirdDeath");
        int iLength = v3s.Length;
        Vector3[] path = new Vector3[iLength + 1];
        path[0] = transform.position;
        float offsetX = transform.position.x - v3s[0].x;
        float offsetY = transform.position.y - v3s[0].y;
        for (int i = 0; i < iLength; ++i)
        {
            path[i + 1] = new Vector3(v3s[i].x + offsetX, v3s[i].y + offsetY, v3s[i].z);
        }
        iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", m_fDeathFlyOutTime, "movetopath", false, "easetype", iTween.EaseType.linear));

        // Hiding happens at a fixed 1 s, whatever m_fDeathFlyOutTime is.
        Invoke("FinishDeath",1.0f);
    }

    void FinishDeath()
    {
        // Renderers are only hidden, not destroyed, so ReInstanll can show them again.
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = false;
        }

        // Rebirth stops Move; Update respawns the bird from this state when it is inactive and
        // m_bCanRebirth is set.
        m_BridState = BalloonbirdState.e_BalloonbirdStateRebirth;
    }

    /// <summary>
    /// Advances the vertical cycle by one frame: first the stop timer, then the landing and braking
    /// checks, then this frame's movement.
    /// </summary>
    void Move()
    {
        if (m_BridState == BalloonbirdState.e_BalloonbirdStateBeHurt ||
           m_BridState == BalloonbirdState.e_BalloonbirdStateDying ||
           m_BridState == BalloonbirdState.e_BalloonbirdStateRebirth)
            return;

        // During a wait the bird does not move. When the timer passes the bottom or top limit, the
        // direction flips and the matching state and animation start. The counter is zeroed when
        // braking ends at the top but not on landing, so the ground wait counts on from about
        // m_fOnTopStopTime; with 0.3 and 2.5 the bird rests about 2.2 s more.
        if (m_bStopTime)
        {
            m_fStopTimeStep += Time.deltaTime;

            if (m_iMoveDirection == -1)
            {
                if (m_fStopTimeStep >= m_fOnLandStopTime)
                {
                    m_bStopTime = false;
                    m_iMoveDirection *= -1;
                    animation.PlayQueued("StopAir", QueueMode.PlayNow);
                    m_BridState = BalloonbirdState.e_BalloonbirdStateFlyUp;
                }
            }
            else
            {
                if (m_fStopTimeStep >= m_fOnTopStopTime)
                {
                    m_bStopTime = false;
                    m_iMoveDirection *= -1;
                    animation.CrossFade("FlyDown");
                    animation.CrossFadeQueued("Breath", 0.2f, QueueMode.CompleteOthers);
                    m_BridState = BalloonbirdState.e_BalloonbirdStateFlyDown;
                }
            }
            return;
        }

        if (m_iMoveDirection == -1)
        {
            // Dropping below yMin on the way down starts the ground wait on the next frame.
            if (transform.position.y < m_rMoveSpace.yMin)
            {
                m_bStopTime = true;
            }
        }

        if (m_iMoveDirection == 1)
        {
            // Entering the top quarter on the way up switches on braking, which stays on until the
            // bird halts.
            if (transform.position.y > m_rMoveSpace.yMax - m_fSlowTimeDistance)
            {
                m_bSlowMoveTime = true;
            }
        }

        if (m_bSlowMoveTime)
        {
            // The loss grows by m_v2SlowStep.y each second, so the speed falls linearly from
            // m_fSpeed.
            m_v2SlowSpeed.y += m_v2SlowStep.y * Time.deltaTime;
            // Speed shrinks by m_v2SlowStep each second; once negative the bird halts at the top
            // and waits.
            float speed = (m_v3MoveStep.y - m_v2SlowSpeed.y);
            if (speed >= 0)
            {
                transform.Translate(0, speed * m_iMoveDirection * Time.deltaTime, 0);
            }
            else
            {
                // Clears braking and starts the top wait.
                m_v2SlowSpeed = new Vector2(0, 0);
                m_bSlowMoveTime = false;
                m_fStopTimeStep = 0;
                m_bStopTime = true;
                m_BridState = BalloonbirdState.e_BalloonbirdStateOnAir;
            }
        }
        else
        {
            // Below the braking zone, the climb runs at 1.5 times m_fSpeed.
            if (m_iMoveDirection == 1)
            {
                if (transform.position.y > m_rMoveSpace.yMax - m_fSlowTimeDistance)
                    transform.Translate(0, m_v3MoveStep.y * Time.deltaTime, 0);
                else
                    transform.Translate(0, m_v3MoveStep.y * 1.5f * Time.deltaTime, 0);
            }
            else
            {
                // On the way down the bird keeps base speed while inside the braking zone under
                // yMax, then drops at three times that speed.
                if (Mathf.Abs(transform.position.y - m_rMoveSpace.yMax) > m_fSlowTimeDistance)
                {
                    transform.Translate(0, -m_v3MoveStep.y * 3.0f * Time.deltaTime, 0);
                    if (transform.position.y < m_rMoveSpace.yMin)
                    {
                        // Clamping just under yMin keeps a triple-speed overshoot small and makes
                        // the landing test fire on the next frame.
                        transform.position = new Vector3(transform.position.x, m_rMoveSpace.yMin - 0.1f, transform.position.z);
                    }
                }
                else
                {
                    transform.Translate(0, -m_v3MoveStep.y * Time.deltaTime, 0);
                }
            }
        }
    }
}
