/*
 * A trigger stone tagged BeAttack. When BeAttack is called and it is not locked, it moves the
 * given transform to its own position and starts rolling about local X. m_fArgs counts turns, each
 * worth 360°. Speed falls from 2 to 0.2 turns per second, then five stepped frames bring m_fArgs
 * to the next whole turn. After that the stone resets for another roll if m_bAbleForever is set,
 * and otherwise locks.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class StoneRollable : MonoBehaviour
{
	bool m_bLocked = false;
	float m_fArgs = 0;
	float m_fRotationAngle = 360;
	[System.NonSerialized]
	public bool m_bRolling = false;
	float m_fRollSpeed = 2.0f;
	[System.NonSerialized]
	public int m_iSlowingStep = 5;
	[System.NonSerialized]
	public float m_fSlowingStep = 0.0f;
	public bool m_bAbleForever = true;
	// Use this for initialization
	void Start ()
	{
		gameObject.tag = "BeAttack";
		BoxCollider _boxCollider = GetComponent<BoxCollider>();
		_boxCollider.isTrigger = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_bRolling)
		{
			//转动速度大于0.2，减慢
			if (m_fRollSpeed > 0.2)
			{
				// Speed falls 1 per second, so the free roll lasts about 1.8 s and covers (2² −
				// 0.2²) / 2 ≈ 1.98 turns.
				m_fRollSpeed -= Time.deltaTime;
			}
			//否则，阶梯式减速
			else if (m_iSlowingStep > 0)
			{
				if (m_fSlowingStep == 0)
				{
					float _fraction = m_fArgs;
					// The empty loop reduces the turn count to its fraction in (0, 1]. For
					// example, 3.4 becomes 0.4, each of the five steps adds 0.12, and m_fArgs ends
					// at exactly 4.0.
					for (; _fraction > 1; _fraction--)
					{
						
					}
					m_fSlowingStep = (1 - _fraction) / m_iSlowingStep;
				}
				m_fArgs += m_fSlowingStep;
				m_iSlowingStep--;
				m_fRollSpeed = 0;
			}
			else
			{
				m_fRollSpeed = 0;
				if (m_bAbleForever)
				{
					ReInit();
				}
				else
				{
					m_bLocked = true;
				}
				// Returning here skips the rotation write, so the stone keeps the whole-turn angle
				// from the last step.
				return;
			}
			m_fArgs = m_fArgs + Time.deltaTime * m_fRollSpeed;
			transform.localRotation = Quaternion.Euler(m_fArgs * m_fRotationAngle, 0, 0);
		}
	}



	/// <summary>
	/// 送一个坐标信息（是所触发自身对象的父对象的坐标）来使正定的对象滚动起来   
	/// </summary>
	/// <param name="_tfObject">一个Transform对象，在这里是自身物体的父对象.</param>
	public void BeAttack(Transform _tfObject)
	{
		if (!m_bLocked)
		{
			//设置成和碰撞胶体一样的坐标.
			_tfObject.position = transform.position;
			//开始滚动
			m_bRolling = true;
		}
	}
	
	public void BeLock()
	{
		m_bLocked = true;
	}
	
	public void BeUnlock()
	{
		m_bLocked = false;
	}

	void ReInit()
	{
		m_fArgs = 0;
		m_fRollSpeed = 2.0f;
		m_bRolling = false;
		m_iSlowingStep = 5;
		m_fSlowingStep = 0.0f;
	}
}
