/*
 * Tracks whether a Player-tagged collider is inside this object's trigger and reports it through
 * GetIsWarringRang. While m_bEnabledWarringRang is false, enter, stay and exit leave the flag as
 * it was.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour 
{
	bool m_bWarringRang = false;
	public bool m_bEnabledWarringRang = true;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnTriggerEnter( Collider _other )
	{
		if( _other.tag == "Player" && m_bEnabledWarringRang == true )
		{
			m_bWarringRang = true;
		}
	}

	void OnTriggerStay( Collider _other )
	{
		if( _other.tag == "Player" && m_bEnabledWarringRang == true )
		{
			m_bWarringRang = true;
		}
	}

	void OnTriggerExit( Collider _other )
	{
		if( _other.tag == "Player" && m_bEnabledWarringRang == true )
		{
			m_bWarringRang = false;
		}
	}

	public bool GetIsWarringRang()
	{
		return m_bWarringRang;
	}
}
