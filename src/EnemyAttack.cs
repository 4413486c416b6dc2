/*
 * Packs an attack description into one int with three 4-bit fields: up in bits 0-3, center in 4-7
 * and down in 8-11. It also reports player contact through its trigger: entering or staying sends
 * Attack up the hierarchy, staying also sends DidInjury with 1 to the player on each physics step,
 * and leaving sends ReturnWalk.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour 
{
	public enum eAttackMaskUp
	{
		/// <summary>
		/// Values inside one field are codes, not separate flags: X (13) holds the bits of both 1
		/// and Power_1, so a field is matched by its whole masked value.
		/// </summary>
		e_AttackMaskUp_None = 0,
		
		e_AttackMaskUp_1 = 1,
		e_AttackMaskUp_2 = 2,
		
		e_AttackMaskUp_Power_1 = 8,
		e_AttackMaskUp_Power_2 = 8 + 1,
		
		e_AttackMaskUp_X = 8 + 4 + 1,
		e_AttackMaskUp_S = 8 + 4 + 2,
		
		e_AttackMaskUp_Mask = 15,
	}

	public enum eAttackMaskCenter
	{
		e_AttackMaskCenter_None = 0 << 4,
		
		e_AttackMaskCenter_1 = 1 << 4,
		e_AttackMaskCenter_2 = 2 << 4,
		
		e_AttackMaskCenter_Power_1 = (8 + 0) << 4,
		e_AttackMaskCenter_Power_2 = (8 + 1) << 4,
		
		e_AttackMaskCenter_X = (8 + 4 + 1) << 4,
		e_AttackMaskCenter_S = (8 + 4 + 2) << 4,
		
		e_AttackMaskCenterk_Mask = 15 << 4,
	}

	public enum eAttackMaskDown
	{
		e_AttackMaskDown_None = 0 << 8,
		
		e_AttackMaskDown_1 = 1 << 8,
		e_AttackMaskDown_2 = 2 << 8,
		
		e_AttackMaskDown_Power_1 = (8 + 0) << 8,
		e_AttackMaskDown_Power_2 = (8 + 1) << 8,
		
		e_AttackMaskDown_X = (8 + 4 + 1) << 8,
		e_AttackMaskDown_S = (8 + 4 + 2) << 8,
		
		e_AttackMaskDown_Mask = 15 << 8,
	}

	public eAttackMaskUp m_eAttackMaskUp = eAttackMaskUp.e_AttackMaskUp_None;
	public eAttackMaskCenter m_eAttackMaskCenter = eAttackMaskCenter.e_AttackMaskCenter_None;
	public eAttackMaskDown m_eAttackMaskDown = eAttackMaskDown.e_AttackMaskDown_None;

	public bool m_bPlayerIsHere = false;

	/// <summary>
	/// The fields never overlap, so OR joins them: Up_X (13), Center_1 (16) and Down_S (14 &lt;&lt;
	/// 8 = 3584) give 3613, and each field can be recovered by ANDing with its Mask value.
	/// </summary>
	public int GetAttackMask()
	{
		int Mask = (int)m_eAttackMaskUp | (int)m_eAttackMaskCenter | (int)m_eAttackMaskDown;
		
		return Mask;
	}

	public void SetAttackMask( eAttackMaskUp _up, eAttackMaskCenter _center, eAttackMaskDown _down )
	{
		m_eAttackMaskUp = _up;
		m_eAttackMaskCenter = _center;
		m_eAttackMaskDown = _down;
	}

	void OnTriggerEnter( Collider _other )
	{
		if( _other.tag == "Player" )
		{
			SendMessageUpwards( "Attack", SendMessageOptions.DontRequireReceiver  );
			m_bPlayerIsHere = true;
		}
	}

	void OnTriggerStay( Collider _other )
	{
		if( _other.tag == "Player" )
		{
			SendMessageUpwards( "Attack", SendMessageOptions.DontRequireReceiver  );
			m_bPlayerIsHere = true;
			_other.SendMessage("DidInjury", 1, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerExit( Collider _other )
	{
		if( _other.tag == "Player" )
		{
			SendMessageUpwards( "ReturnWalk", SendMessageOptions.DontRequireReceiver  );
			m_bPlayerIsHere = false;
		}
	}
}
