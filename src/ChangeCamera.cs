/*
 * Awake chooses which of four menu cameras starts active from GameState's menu index, then sets
 * that index to 1 for the next load. OnClick swaps curCamera for targetCamera.
 */
using UnityEngine;

public class ChangeCamera : MonoBehaviour {
	
	public GameObject[] cameras;
	
	public GameObject curCamera;
	public GameObject targetCamera;
	
	public bool moveCamera;
	
	// Use this for initialization
	void Awake () {
		
		if(cameras.Length>0)
		{
			int index = GameState.getMenuIndex();
			GameState.setMenuIndex(1);
			// Index 0 shows camera 3, index 1 camera 0, index 2 camera 1 and index 3 camera 2.
			// Only 0 and 1 clear the selected slot and the last level. Other values leave the
			// cameras as they are, and a non-empty array needs at least four entries.
			if(index==0)
			{
				cameras[0].active=false;
				cameras[1].active=false;
				cameras[2].active=false;
				cameras[3].active=true;
				PlayerPrefs.DeleteKey("SelectedArchive");
				PlayerPrefs.DeleteKey("LastLevel");
			}
			else
			if(index==1)
			{
				cameras[0].active=true;
				cameras[1].active=false;
				cameras[2].active=false;
				cameras[3].active=false;
				PlayerPrefs.DeleteKey("SelectedArchive");
				PlayerPrefs.DeleteKey("LastLevel");
			}
			else
			if(index==2)
			{
				cameras[0].active=false;
				cameras[1].active=true;
				cameras[2].active=false;
				cameras[3].active=false;
			}
			else
			if(index==3)
			{
				cameras[0].active=false;
				cameras[1].active=false;
				cameras[2].active=true;
				cameras[3].active=false;
			}
		}
		
	}
	
	public void OnClick()
	{
		curCamera.active=false;
		targetCamera.active=true;
	}
}
