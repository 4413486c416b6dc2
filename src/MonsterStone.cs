/*
 * Retags its object as SupperEnemy on start, replacing any tag set in the scene, and exposes a
 * hurt duration.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
[AddComponentMenu("MELBEVIA/Trigger/MonsterStone")]
public class MonsterStone : MonoBehaviour {
	public float m_fHurtTime = 3f;
	// Use this for initialization
	void Start () {
		gameObject.tag = "SupperEnemy";
	}
}
