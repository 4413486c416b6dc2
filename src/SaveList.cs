/*
 * Keeps the level's save points in order and answers where the player respawns. That is the last
 * point before the first one whose save time is still zero.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Camera/AreaLimit/SaveList")]
public class SaveList : MonoBehaviour {
	
	public GameObject[] m_ObjSavePoint;
	public int[] m_iChangeViewLimit;
	BornLimit[] m_SaveList;

	// Use this for initialization
	void Start () {
		m_SaveList = new BornLimit[m_ObjSavePoint.Length];

		for(int i = 0; i < m_ObjSavePoint.Length; i++) {
			m_SaveList[i] = m_ObjSavePoint[i].GetComponent<BornLimit>();
		}
	}

	public Vector3 GetLastSavePos()
	{
		// Start may not have run yet when another script asks, so it is called here to build the
		// list.
		if( m_SaveList == null ) {
			Start();
		}

		for(int i = 0; i < m_SaveList.Length; i++) {
			if( m_SaveList[i].m_fSaveTime == 0f ) {
				if( i == 0 ) {
					// When no point has been reached, the first point is marked as saved and the
					// player starts there.
					m_SaveList[0].m_fSaveTime =  Time.time;
					return m_SaveList[0].transform.position;
				} else {
					return m_SaveList[i-1].transform.position;
				}
			}
		}

		return m_SaveList[m_SaveList.Length - 1].transform.position;
	}

	public int GetLastSaveViewIndex()
	{
		for(int i = 0; i < m_SaveList.Length; i++) {
			if( m_SaveList[i].m_fSaveTime == 0f ) {
				if( i == 0 ) {
					return 0;
				} else {
					return m_iChangeViewLimit[i-1];
				}
			}
		}

		return m_iChangeViewLimit[m_iChangeViewLimit.Length-1];
	}
}
