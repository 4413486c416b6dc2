/*
 * Drives one save-slot button and reads and writes that slot through the ArchiveManager on the
 * same object, which Start binds with setIndex(ArchiveNum). A slot with a saved name shows that
 * name, and shows its counts and progress when selected. On an empty slot, a click starts name
 * entry and OnSubmit creates the save file. The chosen slot is shared through the PlayerPrefs key
 * "SelectedArchive", and every slot in m_gArchives is deselected before one is selected. Update
 * shows the localized placeholder only while the slot is empty and nothing is being typed.
 */
using UnityEngine;

public class ArchiveControl : MonoBehaviour {
	
	private ArchiveManager archiveManager;
	public UILabel label;
	
	[System.NonSerialized]
	public bool isSelected;
	
	[System.NonSerialized]
	public bool isCreated;
	
	public int ArchiveNum;
	public TextMesh btnName;
	public string btnNameEN;
	public string btnNameCH;
	 
	public TextMesh bananaNum;
	public TextMesh goldNum;
	public TextMesh balloonNum;
	 
	public TextMesh gameProcess;
	
	public ArchiveControl[]   m_gArchives = new ArchiveControl[2];

	
	private bool isInput = false;
	
	private string prevStr;
	
	private string[] ArchiveData={"name","UnlockLevel","GameProgress","BananaNum","LifeNum","GoldNum","PizzulNum","GetPizzulPoint","BloodPropNum","BallonPropNum","KeyNum","BirdNum","HideMissionTip"};
	
	private string filename;
	
	// Use this for initialization
	
	void Awake()
	{
	}
	
	void Start () {
		archiveManager=GetComponent<ArchiveManager>();
		archiveManager.setIndex(ArchiveNum);
		
		string archiveName=archiveManager.GetXMLData(0);
		Debug.Log("archiveName"+ArchiveNum+archiveName);
		
		// An empty name from GetXMLData(0) means there is no save file, so the slot stays open for
		// input. Otherwise the component is disabled so that Update stops overwriting the shown
		// name.
		if(archiveName!=string.Empty)
		{
			isCreated=true;
			enabled=false;
			btnName.text=archiveManager.GetXMLData(0);
			GetComponent<UIInput>().enabled=false;
		}
		
	}
	
	public bool isPlayCG()
	{
		// Index 13 reads the "PlayCG" attribute. CreateFile starts it at "0", and EnterSelLevel
		// sets it to "1" when it plays the intro.
		if(archiveManager.GetXMLData(13) == "0")
		return true;
		return false;
	}
	
	public void setPlayCGState(string str)
	{
		archiveManager.SetXmlData(13,str);
	}
	
	public void  setSelectState(bool state)
	{
		isSelected=state;
		GetComponent<UICheckbox>().Set(state);
		if(!state && PlayerPrefs.GetInt("SelectedArchive") == ArchiveNum)
		{
			// Clearing this slot's key leaves no slot selected, which EnterSelLevel checks with
			// HasKey; another slot's key stays.
			PlayerPrefs.DeleteKey("SelectedArchive");
		}
	}
	
	public void selectArchive()
	{
		for(int i = 0; i < m_gArchives.Length; i++)
		{
			// Siblings are deselected before the key is written, because a sibling's
			// setSelectState(false) deletes "SelectedArchive" when the key holds that sibling's
			// number.
			m_gArchives[i].setSelectState(false);
		
		}
		PlayerPrefs.SetInt("SelectedArchive",ArchiveNum);
		
		if(bananaNum)
				 bananaNum.text=archiveManager.GetXMLData(3);
		if(goldNum)
				 goldNum.text=archiveManager.GetXMLData(5);
		if(balloonNum)
				 balloonNum.text=archiveManager.GetXMLData(4);
		if(gameProcess)
		{
			float process=int.Parse(archiveManager.GetXMLData(2));
			Debug.Log("Progress:"+process);
			// Progress is shown as a share of 19: a stored 5 gives 500/19, about 26.3, and a
			// stored 19 gives 100.
			gameProcess.text=(process*100/19).ToString("n")+"%";
		}
	}
	
	public void OnClick()
	{
		if(isCreated)
		{
			isSelected=!isSelected;
			if(isSelected)
			{
				selectArchive();
			}
			else
			{
				PlayerPrefs.DeleteKey("SelectedArchive");
				
				if(bananaNum)
				 bananaNum.text="0";
				if(goldNum)
				 goldNum.text="0";
				if(balloonNum)
				 balloonNum.text="0";
				if(gameProcess)
				gameProcess.text="0%";
			}
		}
		else
		{
			// The old label is kept so that OnSubmit can restore it when nothing was typed. The
			// bare "|" marks an empty entry.
			prevStr=btnName.text; 
			isInput=true;
			btnName.text="|";
			btnName.characterSize = 1.0f;
			
			 
		}
			
	}
	
	/// <summary>
	/// Returns true only when name entry was pending and the text was more than the bare "|".
	/// EnterSelLevel uses the result to turn its own UIInput off.
	/// </summary>
	public bool OnSubmit()
	{
		Debug.Log("Input finish");
		 
		
		if(isInput)
		{
			isInput=false;
			if(btnName.text.Equals("|"))
			{
				setSelectState(false);
				btnName.text=prevStr;
				return false;
			}
			 
			// The last character is cut from the typed text before it becomes the slot name.
			btnName.text=btnName.text.Substring(0,btnName.text.Length-1);
			
			if(archiveManager.CreateFile(btnName.text,ArchiveNum))
			{
				isCreated=true;
				isSelected = true;
				GetComponent<UICheckbox>().Set(true);
				for(int i = 0; i < m_gArchives.Length; i++)
				{
					m_gArchives[i].setSelectState(false);
				}
				PlayerPrefs.SetInt("SelectedArchive",ArchiveNum);
				enabled=false;
				GetComponent<UIInput>().enabled = false;
				if(bananaNum)
				 bananaNum.text=archiveManager.GetXMLData(3);
				if(goldNum)
				 goldNum.text=archiveManager.GetXMLData(5);
				if(balloonNum)
				 balloonNum.text=archiveManager.GetXMLData(4);
				if(gameProcess)
				{
					float process=int.Parse(archiveManager.GetXMLData(2));
					Debug.Log("Progress:"+process);
					gameProcess.text=(process*100/19).ToString("n")+"%";
					
				}
			}
			return true;
		}
		else
			return false;				
	}
	
	// Update is called once per frame
	void Update () {
		if(btnName && !isCreated&&!isInput)
		{
			if(PlayerPrefs.GetInt("Lauguage")==0)
			{
				btnName.text=btnNameEN;
				btnName.characterSize = 1.0f;
				
			}else
			{
				btnName.text=btnNameCH;
				btnName.characterSize = 1.0f;
			}
		}
	
	}
	
	public void EraseArchive()
	{
		// Turning the component and its UIInput back on returns the slot to the empty state, so
		// Update shows the placeholder again and a click starts name entry.
		enabled = true;
		Debug.Log("input open EraseBtn btn");
		GetComponent<UIInput>().enabled = true;
		isCreated=false;
		setSelectState(false);
		if(bananaNum)
				 bananaNum.text="0";
		if(goldNum)
				 goldNum.text="0";
		if(balloonNum)
				 balloonNum.text="0";
		if(gameProcess)
				gameProcess.text="0%";
		archiveManager.EraseXmlData();
	}
}
