/*
 * Runs a fire enemy with two phases. While moving it spins its group1 child, emits fire and
 * carries a wide trigger tagged BeBlow; a BeBlow message stuns it for m_fBeBlowStopTime seconds
 * with a smaller solid collider tagged Enemy and its attack box off. BeHurt counts damage only
 * while it is stunned, and after a 0.4 s red flash FinishBeAttack either returns it to moving or
 * starts Death. Death hides it and spawns an effect after 0.35 s, leaving it in Rebirth. Actual
 * movement comes from other components on the object, switched by the StopMove and BeginMove
 * messages.
 */
using UnityEngine;

public class Enemy_FireWizard : MonoBehaviour
{
    private enum EnemyState
    {
        e_EnemyState_Move = 0,
        e_EnemyState_BeBlow,
        e_EnemyState_BeHurt,
        e_EnemyState_Dying,
        e_EnemyState_Rebirth,
    }

    public bool m_bCanRebirth = false;
    public int m_iHealth = 1;
    /// <summary>
    /// Degrees per second for the group1 spin in Update.
    /// </summary>
    public float m_bTurnActionSpeed = 75;
    public Vector2 m_v2RebirthDisForPlayer = new Vector2(400.0f, 400.0f);
    /// <summary>
    /// Seconds the stunned phase lasts before ReturnMove.
    /// </summary>
    public float m_fBeBlowStopTime = 5.0f;
    public GameObject m_gDeathEffect = null;
    public GameObject m_gBeAttackEffect = null;
    
    Transform m_player;
    bool m_bActive;
    /// <summary>
    /// Limits the hit effect to once per life; ReInstanll clears it.
    /// </summary>
    bool m_bHasPlayBeAttackEffect = false;
    /// <summary>
    /// Collider shapes for the stunned phase and the moving phase; only the x size differs, 6
    /// against 28.
    /// </summary>
    Vector3 m_v3BeAttackCenter = new Vector3(0, 3.5f, 0);
    Vector3 m_v3BeAttackSize = new Vector3(6, 9, 10);
    Vector3 m_v3BeBlowCenter = new Vector3(0, 3.5f, 0);
    Vector3 m_v3BeBlowSize = new Vector3(28, 9, 10);
    float m_fBeBlowStopStep;
    Transform m_OutSideForm;
    int m_iCurrentHealth = 1;
    Vector3 m_v3SpawnPos = Vector3.zero;
    EnemyState m_enemyState = EnemyState.e_EnemyState_Move;

    void Start()
    {
        // group1 is the child spun on each active frame, so it must exist.
        m_OutSideForm = transform.FindChild("group1");
        transform.tag = "BeBlow";

        // The spawn point comes from the scene placement and is reused on every respawn.
        m_v3SpawnPos = transform.position;
        
        m_player = GameObject.FindWithTag("Player").transform;

        ReInstanll();
    }

    void ReInstanll()
    {
        // Active when the player is near the spawn point, the inverse of the rebirth test in Update.
        m_bActive = Mathf.Abs(m_v3SpawnPos.x - m_player.position.x) <= m_v2RebirthDisForPlayer.x && Mathf.Abs(m_v3SpawnPos.y - m_player.position.y) <= m_v2RebirthDisForPlayer.y;
        m_iCurrentHealth = m_iHealth;
        transform.position = m_v3SpawnPos;
        m_bHasPlayBeAttackEffect = false;
        GetComponent<BoxCollider>().enabled = true;
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = true;
        }

        // ReturnMove turns back on the colliders that BeHurt and BeBlow switched off and sends
        // BeginMove.
        ReturnMove();
    }

    void SetActive(bool _enabled)
    {
        m_bActive = _enabled;
    }

    void Update()
    {
        if (!m_bActive)
        {
            if (m_bCanRebirth && m_enemyState == EnemyState.e_EnemyState_Rebirth)
            {
                if (Mathf.Abs(transform.position.x - m_player.position.x) > m_v2RebirthDisForPlayer.x || Mathf.Abs(transform.position.y - m_player.position.y) > m_v2RebirthDisForPlayer.y)
                {
                    ReInstanll();
                }
            }
            return;
        }
        // The spin runs in every state while active, including stunned, hurt and dying.
        m_OutSideForm.Rotate(0, Time.deltaTime * m_bTurnActionSpeed, 0);
        if (m_enemyState == EnemyState.e_EnemyState_BeBlow)
        {
            // Stun timer; ReturnMove ends the stun once it reaches m_fBeBlowStopTime.
            m_fBeBlowStopStep += Time.deltaTime;
            if (m_fBeBlowStopStep >= m_fBeBlowStopTime)
            {
                ReturnMove();
            }
        }
    }

    /// <summary>
    /// Only a moving wizard can be stunned, so a repeated BeBlow while stunned does not restart the
    /// timer.
    /// </summary>
    void BeBlow(bool _notUse)
    {
        if (m_enemyState == EnemyState.e_EnemyState_Move)
        {
            // SendMessage reaches the other components on this object; DontRequireReceiver keeps
            // it silent when none of them handles StopMove.
            SendMessage("StopMove", SendMessageOptions.DontRequireReceiver);
            m_enemyState = EnemyState.e_EnemyState_BeBlow;
            transform.FindChild("Particle_Fire").particleEmitter.emit = false;
            transform.tag = "Enemy";
            m_fBeBlowStopStep = 0;

            BoxCollider collider = GetComponent<BoxCollider>();
            if (collider)
            {
                // A solid 6-wide box replaces the 28-wide trigger while stunned.
                collider.isTrigger = false;
                collider.center = m_v3BeAttackCenter;
                collider.size = m_v3BeAttackSize;
            }

            Transform attack = transform.FindChild("EnemyAttack");
            attack.GetComponent<BoxCollider>().enabled = false;
            EnemyAttack enemyAttack = attack.GetComponent<EnemyAttack>();
            enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None, EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1, EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1);
        }
    }

    void ReturnMove()
    {
        m_enemyState = EnemyState.e_EnemyState_Move;
        SendMessage("BeginMove", SendMessageOptions.DontRequireReceiver);
        transform.FindChild("Particle_Fire").particleEmitter.emit = true;
        transform.tag = "BeBlow";

        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider)
        {
            // Moving form uses a wide 28-unit trigger so blows reach it from a distance; a hit
            // survivor gets it back here.
            collider.enabled = true;
            collider.isTrigger = true;
            collider.center = m_v3BeBlowCenter;
            collider.size = m_v3BeBlowSize;
        }

        Transform attack = transform.FindChild("EnemyAttack");
        attack.GetComponent<BoxCollider>().enabled = true;
        EnemyAttack enemyAttack = attack.GetComponent<EnemyAttack>();
        enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_Power_1, EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_Power_1, EnemyAttack.eAttackMaskDown.e_AttackMaskDown_Power_1);
    }

    void BeHurt(int _subBlood)
    {
        // Hits while moving, hurt, dying or in rebirth are ignored; only the stunned phase takes
        // damage.
        if (m_enemyState == EnemyState.e_EnemyState_BeBlow)
        {
            CancelInvoke();
            m_enemyState = EnemyState.e_EnemyState_BeHurt;
          
            BoxCollider collider = GetComponent<BoxCollider>();
            // The collider stays off until ReturnMove turns it on; after a death that happens only
            // in ReInstanll.
            collider.enabled = false; 
          
            m_iCurrentHealth -= _subBlood;
            if (m_gBeAttackEffect && !m_bHasPlayBeAttackEffect)
            {
                m_bHasPlayBeAttackEffect = true;
                Vector3 effectPos = new Vector3(transform.position.x, transform.position.y + 6, transform.position.z + 2);
                GameObject effectIns = Instantiate(m_gBeAttackEffect, effectPos, new Quaternion(0, 0, 0, 0)) as GameObject;
                effectIns.transform.Rotate(90, 0, 0);
                Destroy(effectIns, 2);
            }
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                r.material.color = Color.red;
            }
            // The flash lasts a fixed 0.4 s.
            Invoke("FinishBeAttack", 0.4f);
        }
    }

    void FinishBeAttack()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.material.color = new Color(1, 1, 1, 1);
        }
        if (m_iCurrentHealth <= 0)
        {
            Death();
        }
        else
        {
            // A survivor goes straight back to moving, not back into the stun.
            ReturnMove();
        }
    }

    public void Death()
    {
        m_enemyState = EnemyState.e_EnemyState_Dying;
        // The Dying state keeps BeHurt and the stun timer from acting while the 0.35 s delay runs.
        Invoke("FinishDeath", 0.35f);
    }

    void FinishDeath()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            // Renderers are hidden, not destroyed, so ReInstanll can show them again.
            r.enabled = false;
        }

        if (m_gDeathEffect)
        {
            // The death effect spawns 4 units up and is destroyed after 10 s.
            Vector3 effectPos = new Vector3(transform.position.x, transform.position.y + 4, transform.position.z);
            GameObject effectIns = Instantiate(m_gDeathEffect, effectPos, new Quaternion(0, 0, 0, 0)) as GameObject;
            Destroy(effectIns, 10);
        }

        // In Rebirth, Update waits for the player to move away before calling ReInstanll, but only
        // when m_bCanRebirth is set and the wizard is inactive.
        m_enemyState = EnemyState.e_EnemyState_Rebirth;
    }
}
