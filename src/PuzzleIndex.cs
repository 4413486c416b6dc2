using UnityEngine;

/// <summary>
/// Carries the puzzle number that BananaPlatformRot assigns to a spawned reward.
/// </summary>
public class PuzzleIndex : MonoBehaviour {
	public int index;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
