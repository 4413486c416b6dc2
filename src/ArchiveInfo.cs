using UnityEngine;

/// <summary>
/// Holds only a slot number set in the inspector.
/// </summary>
public class ArchiveInfo : MonoBehaviour {
	
	public int archiveNum;
		
	// Use this for initialization
	void Start () {
			
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
