/*
 * Enters level select from the menu in one of three ways: with a slot already chosen, by selecting
 * the saved default slot, or by starting name entry on that slot.
 */
using UnityEngine;

public class EnterSelLevel : MonoBehaviour {

	
	public ArchiveControl defaultArchive;
	
	public GameObject curCamera;
	public GameObject targetCamera;
	
	public LevelSelectCheck levelControl;
	
	public CGControl CGController;
	public ArchiveControl[] archives;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	void enterLevelSel()
	{
		curCamera.active=false;
		targetCamera.active=true;
		levelControl.initData();
		
		int index = PlayerPrefs.GetInt("SelectedArchive");
		// The stored index picks the slot. When a slot's intro has not played yet, it is marked as
		// played before it starts, so the intro runs once per slot.
		if(archives[index].isPlayCG())
		{
			archives[index].setPlayCGState("1");
			CGController.showCG(true);
		}
		else
		{
			CGController.showCG(false);
		}
		
	}
	
	void OnClick()
	{
		if(PlayerPrefs.HasKey("SelectedArchive"))
		{
			enterLevelSel();
		}
		else if(defaultArchive.isCreated)
		{
			defaultArchive.OnClick();
			defaultArchive.setSelectState(true);
			enterLevelSel();
		}
		else
		{
			Debug.Log("input open enter btn");
			GetComponent<UIInput>().enabled=true;
			defaultArchive.OnClick();
		}
			
	}
	
	void OnSubmit()
	{
		if(defaultArchive.OnSubmit())
		{
			GetComponent<UIInput>().enabled=false;
		}
	}
	
	void Update()
	{
		// This runs each frame, keeping the input on only while the default slot has no save.
		if(defaultArchive.isCreated)
			{
				GetComponent<UIInput>().enabled=false;
			}
			else
			{
				GetComponent<UIInput>().enabled=true;
			}
	}
}
