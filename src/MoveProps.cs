/*
 * Launches a spawned prop with a one-off physics push and then settles it, with rotation frozen in
 * both modes. Up-movers are pushed up and toward positive z, down-movers down and toward positive
 * z. The Props component is flagged on at spawn and off when FinishCreate fires 1 s or 0.8 s
 * later, which also stops the star particle emitter. FixedUpdate clamps z to at most 0.
 */
using UnityEngine;

public class MoveProps : MonoBehaviour {

	public enum MoveType
	{
		e_MoveTypeMoveUp = 0,
		e_MoveTypeMoveDown,
	}
	
	public MoveType m_moveType;
	
	float m_fFallTime = 0f;
	int m_iState = 0;
	
	bool m_bIsFinishFixZ = false;

	// Use this for initialization
	void Start () {
		Props l_props = GetComponent<Props>();
		l_props.SetState(true);
		if( m_moveType == MoveType.e_MoveTypeMoveUp ){
			rigidbody.AddForce(new Vector3(0,1800, 1000));
			rigidbody.freezeRotation = true;
			Invoke("FinishCreate", 1f);
		}else if( m_moveType == MoveType.e_MoveTypeMoveDown ){
			rigidbody.AddForce(new Vector3(0,-500, 1000));
			rigidbody.freezeRotation = true;
			Invoke("FinishCreate", 0.8f);
		}
	}
	
	void FinishCreate()
	{
		m_bIsFinishFixZ = true;
		Props l_props = GetComponent<Props>();
		l_props.SetState(false);
		
		Transform l_childTrans = transform.FindChild("Particle_star2");
		// Needs a child named Particle_star2 with a legacy particle emitter.
		l_childTrans.particleEmitter.emit = false;
	}
	
	void Update()
	{
		if( m_moveType == MoveType.e_MoveTypeMoveUp ){
			if( m_iState == 0 ){
				m_fFallTime += Time.deltaTime;
				if( m_fFallTime >= 3.5f ){
					m_iState = 1;
					m_fFallTime = 0f;
				}
			}
		}else if( m_moveType == MoveType.e_MoveTypeMoveDown ){
			if( m_iState == 0 ){
				m_fFallTime += Time.deltaTime;
				if( m_fFallTime >= 0.8f ){
					m_iState = 1;
					m_fFallTime = 0f;
					// After 0.8 s a down-mover becomes kinematic with its capsule collider off, so
					// it stops where it is; an up-mover only advances its state after 3.5 s.
					rigidbody.isKinematic = true;
					CapsuleCollider l_cape = GetComponent<CapsuleCollider>();
					l_cape.enabled = false;
				}
			}
		}
	}
	
	void FixedUpdate()
	{
		if( transform.position.z > 0f  ){
			transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
		}
	}
}
