/*
 * Keeps a running list of objects tagged "Enemy" that are inside this object's trigger box, and
 * lets callers broadcast messages or damage to that list. Trigger enter and exit callbacks add and
 * remove entries. AttackScopeEnemy hurts each living enemy and queues dead or health-less ones,
 * which are dropped at the start of the next attack.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("MELBEVIA/Player/HeroDetectEnemy")]
public class HeroDetectEnemy : MonoBehaviour {

    private BoxCollider m_Box;
    private ArrayList m_DetectEnemyList;
    private ArrayList m_ReleaseEnemyList;

	/// <summary>
	/// The lists are only created here, so public methods called before Start would use null lists;
	/// isTrigger makes overlaps raise trigger callbacks instead of collisions.
	/// </summary>
	private void Start () {
        m_Box = GetComponent<BoxCollider>();
        m_Box.isTrigger = true;
        m_DetectEnemyList = new ArrayList();
        m_ReleaseEnemyList = new ArrayList();
	}

    // 重置所有监测到的对象
    public void ReleaseAllObject()
    {
        m_DetectEnemyList.Clear();
        m_ReleaseEnemyList.Clear();
    }

    private void OnTriggerEnter(Collider _collider)
    {
        if (_collider.gameObject.CompareTag("Enemy"))
        {
            m_DetectEnemyList.Add(_collider.gameObject);
        }
    }

    private void OnTriggerExit(Collider _collider)
    {
        if (_collider.gameObject.CompareTag("Enemy"))
        {
            m_DetectEnemyList.Remove(_collider.gameObject);
        }
    }

    public void SendToScopeEnemy(string _funtionName, object _arg)
    {
        // Unity's bool test on enemy skips destroyed objects, which can stay listed because no
        // exit event is seen for them; DontRequireReceiver ignores enemies lacking the method.
        foreach (GameObject enemy in m_DetectEnemyList)
        {
            if (enemy)
                enemy.SendMessage(_funtionName, _arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void AttackScopeEnemy(int _iArg)
    {
        RemoveReleaseEnemy();
        foreach (GameObject enemy in m_DetectEnemyList)
        {
            EnemyHealth health = enemy ? enemy.GetComponent<EnemyHealth>() : null;
            if (health)
            {
                // Example: list holds A at 0 health and B at 5; A is queued, B takes _iArg, and A
                // leaves the list when the next attack begins.
                if (health.m_iCurrentHealth <= 0)
                {
                    m_ReleaseEnemyList.Add(enemy);
                }
                else
                {
                    Debug.Log(enemy.name + "BeHurt:" + _iArg+ " Life:" + health.m_iCurrentHealth);
                    health.BeHurt(_iArg);
                }
            }
            else
            {
                m_ReleaseEnemyList.Add(enemy);
            }
        }
    }

    private void RemoveReleaseEnemy()
    {
        // Called only outside any foreach over m_DetectEnemyList, since removing entries while it
        // is being enumerated would throw.
        foreach (GameObject enemy in m_ReleaseEnemyList)
        {
            m_DetectEnemyList.Remove(enemy);
        }
        m_ReleaseEnemyList.Clear();
    }

    public void SendToScopeEnemy(string _funtionName, int _iArg)
    {
        foreach (GameObject enemy in m_DetectEnemyList)
        {
            if (enemy)
                enemy.SendMessage(_funtionName, _iArg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SendToScopeEnemy(string _funtionName, float _fArg)
    {
        foreach (GameObject enemy in m_DetectEnemyList)
        {
            if (enemy)
                enemy.SendMessage(_funtionName, _fArg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SendToScopeEnemy(string _funtionName)
    {
        foreach (GameObject enemy in m_DetectEnemyList)
        {
            if (enemy)
                enemy.SendMessage(_funtionName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
