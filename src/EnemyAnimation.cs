/*
 * Drives the legacy Animation component through named clips, one Did method per action, and
 * flashes every material red on a hit before restoring a captured base colour.
 */
using UnityEngine;

public class EnemyAnimation : MonoBehaviour 
{
	private Color m_InitColor;

	void Awake() 
	{
	
	}


	// Use this for initialization
	void Start () 
	{
		animation.Stop();
		animation.wrapMode = WrapMode.Loop;

		AnimationState state = animation[ "BeAttack" ];
		state.speed *= 1.0f;
		state.wrapMode = WrapMode.Default;

		state = animation[ "Death" ];
		state.speed *= 1.0f;
		state.wrapMode = WrapMode.Default;

		DidWalk();
		// The base colour is read late (or at a first hit before then), and from the first renderer
		// only, so hit flashes restore that one colour to every material.
		Invoke( "GetInitColor", 0.5f );
	}

	/// <summary>
	/// Restores only each renderer's main material, whereas FinishBeAttackAni covers every
	/// material.
	/// </summary>
	void ReInstanll()
	{
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		foreach (var r in rends)
			r.material.color = m_InitColor;
	}

	void GetInitColor()
	{
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		// Needs at least one renderer among the children, or the index throws.
		m_InitColor = rends[ 0 ].material.color;
	}

	void DidStandby()
	{
		animation.wrapMode = WrapMode.Loop;
		animation.CrossFade("Standby");
	}

	void DidWalk()
	{
		// Loop is set again here because DidBeAttack, DidAttack and DidDeath switch the component
		// to Default.
		animation.wrapMode = WrapMode.Loop;
		animation.CrossFade("Walk");
	}

	void DidJump()
	{
		animation.CrossFade("BigJumpDown");
	}

	/// <summary>
	/// If the base colour has not been read yet, it is read now before painting, so the red is
	/// never saved as the base.
	/// </summary>
	void DidBeAttack()
	{
		if (IsInvoking("GetInitColor"))
		{
			CancelInvoke("GetInitColor");
			GetInitColor();
		}
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		foreach (var r in rends)
		{
			foreach ( var m in r.materials )
			{
				m.color = Color.red;
			}

       	}

		// FinishBeAttackAni puts every material back to m_InitColor after the 0.8-second flash.
		Invoke( "FinishBeAttackAni", 0.8f );

		animation.wrapMode = WrapMode.Default;
		animation.Play("BeAttack");
	}

	void FinishBeAttackAni()
	{
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		foreach (var r in rends)
		{
			foreach ( var m in r.materials )
			{
				m.color = m_InitColor;
			}
			
		}
	}

	void DidDizzy()
	{
		animation.CrossFade("Dizzy");
	}

	void DidAttack()
	{
		animation.wrapMode = WrapMode.Default;
		animation.CrossFade("Attack");
	}

	void DidDeath()
	{
		animation.wrapMode = WrapMode.Default;
		animation.CrossFade("Death");
	}
}
