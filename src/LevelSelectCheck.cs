/*
 * Level map over three maps of six levels, with buttons at flat index map × 6 + level − 1 and
 * names such as Level2-4 parsed by their characters at positions 5 and 7. initData loads the
 * selected archive into labels and ArchiveManager's static counters, unlocks buttons, records
 * start poses and counts collected puzzles; Start then restores the marker to LastLevel. Update
 * raycasts taps against layer 13, bobs the marker and shows the puzzle count; OnDrag moves the
 * camera between maps and buttonTouch walks the marker one level per second. curLevelIndex holds
 * the map, selectNameLabel the level, and isMoving and isDraging block input during tweens.
 */
using UnityEngine;

public class LevelSelectCheck : MonoBehaviour
{
	public UISprite levelLogo;
	public UIAtlas[] LevelLogos;
	
	private int[] totalPuzzleNums = new int[19]{9,7,9,9,8,10,9,7,10,10,8,6,10,10,9,10,10,7,4};
	public GameObject[] m_gLevelButtons = new GameObject[19];
	public GameObject[] m_gTipObjects = new GameObject[3];
	private Vector3[] tipInitPoints = new Vector3[3];
	private float[] initHeights = new float[3];
	public Transform[] cameraTfs = new Transform[3];
	private Vector3[] cameraPoints = new Vector3[3];
	private Vector3[] cameraRotations = new Vector3[3];
	public AudioClip audioClipDrag;
	public AudioClip audioClipButton;
	public TextMesh selectNameLabel;
	private float speed = 0.1f;
	private float shakeTime = 0.2f;
	private bool isUp;
	private float startTime = -100;
	private bool isMoving;
	private bool isDraging;
	public float volumeDrag = 1f;
	public float volumeButton = 1f;
	private int curLevelIndex;
	
	private int LevelNum = 3;
	private int[] puzzleNum = new int[18];
	public TextMesh lifeLabel;
	public TextMesh goldLabel;
	public TextMesh keyLabel;
	public TextMesh puzzleLabel;
	public GameObject m_gTipsLayer;
	public GameObject tipsLabel01;
	public GameObject tipsLabel02;
	public GameObject m_gNextMapTips;
	public Camera camera;
	
	/// <summary>
	/// Raycasts only hit layer 13, which initData puts every level button on.
	/// </summary>
	private int dragLayerMask = 1 << 13;
	private ArchiveManager archiveManager;
	
	public AudioClip audioClipUnlockLevel;
	public AudioClip audioClipTips;
	
	// Use this for initialization
	void Start () 
	{
		initData();
		// Runs after initData, whose recorded camera poses this restore uses.
		if(PlayerPrefs.HasKey("LastLevel"))
		{
			string LevelName = PlayerPrefs.GetString("LastLevel");
			PlayerPrefs.DeleteKey("LastLevel");
				
			selectNameLabel.text = LevelName;
					
			// E.g. Level2-4 gives map 2 and level 4, so curLevelIndex 1 and button 1*6+4-1 = 9.
			int mapIndex = int.Parse(LevelName.Substring(5,1));
			int levelIndex = int.Parse(LevelName.Substring(7,1));
			
			curLevelIndex = mapIndex - 1;
				
			m_gTipObjects[curLevelIndex].transform.position = m_gLevelButtons[curLevelIndex * 6 + levelIndex - 1].transform.position + new Vector3(0,16,0);
			camera.transform.position = cameraPoints[curLevelIndex];
			camera.transform.eulerAngles = cameraRotations[curLevelIndex]; 
			levelLogo.atlas = LevelLogos[curLevelIndex];
			// The sixth level ends a map, so the next-map tip is shown.
			if(levelIndex == 6)
			{
				m_gNextMapTips.SetActiveRecursively(true);
			}
		}
	}
	
	public void initData()
	{
		if(PlayerPrefs.HasKey("SelectedArchive"))
		{
			int SelectedArchive = PlayerPrefs.GetInt("SelectedArchive"); 
			// The ArchiveManager must sit on this object; without a SelectedArchive key none of
			// this runs.
			archiveManager = this.GetComponent<ArchiveManager>();
			archiveManager.setIndex(SelectedArchive);
			
			lifeLabel.text = archiveManager.GetXMLData(4);
			goldLabel.text = archiveManager.GetXMLData(5);
			keyLabel.text = archiveManager.GetXMLData(9);
			
			ArchiveManager.setGoldNum(int.Parse(goldLabel.text));
			ArchiveManager.setKeyNum(int.Parse(keyLabel.text));
			ArchiveManager.setBalloonNum(int.Parse(lifeLabel.text));
			ArchiveManager.setBloodNum(int.Parse(archiveManager.GetXMLData(8)));
			ArchiveManager.setOwlNum(int.Parse(archiveManager.GetXMLData(10)));
			
			keyLabel.text = "x" + keyLabel.text;
			
			// Field 2 is the highest unlocked flat index; maps unlocked = index/6+1, e.g. 7 gives
			// 2, at most the three maps.
			int highestUnlockedIndex = int.Parse(archiveManager.GetXMLData(2));
			LevelNum = Mathf.Min(highestUnlockedIndex / 6 + 1, 3);
			
			// Unlocked buttons keep only their root active with children off; locked buttons get
			// the reverse.
			for(int i = 0; i < highestUnlockedIndex + 1;i++)
			{
				if(m_gLevelButtons[i])
				{
					m_gLevelButtons[i].layer = 13;
					m_gLevelButtons[i].SetActiveRecursively(false);
					m_gLevelButtons[i].active = true;
				}
			}
			for(int i = highestUnlockedIndex + 1;i < 18;i++)
			{
				if(m_gLevelButtons[i])
				{
					m_gLevelButtons[i].layer = 13;
					m_gLevelButtons[i].SetActiveRecursively(true);
					m_gLevelButtons[i].active = false;
				}
			}
			for(int i = 0;i < 3;i++)
			{
				initHeights[i] = m_gTipObjects[i].transform.position.y;
				tipInitPoints[i] = m_gTipObjects[i].transform.position;
				cameraPoints[i] = cameraTfs[i].position;
				cameraRotations[i] = cameraTfs[i].rotation.eulerAngles;
			}
			selectNameLabel.text = "Level1-1";
			curLevelIndex = 0;
			
			m_gTipObjects[curLevelIndex].transform.position = m_gLevelButtons[0].transform.position + new Vector3(0,16,0);
			camera.transform.position = cameraPoints[curLevelIndex];
			camera.transform.eulerAngles = cameraRotations[curLevelIndex]; 
			
			levelLogo.atlas = LevelLogos[curLevelIndex];
			
			
			string puzzleData = archiveManager.GetXMLData(6);
			char[] puzzleFlags = puzzleData.ToCharArray();
			
			for(int i = 0;i < 18;i++)
			{
				puzzleNum[i] = 0;
			}
			// Field 6 holds ten flags per level; a '1' at i counts for level i/10, e.g. i = 23 for
			// level 2. The string needs at least 180 characters.
			for(int i = 0;i < 180;i++)
			{
				if(puzzleFlags[i] == '1')
				{
					puzzleNum[i/10]++;
				}
			}
		}
	}
	
	/// <summary>
	/// Refreshes labels from the static counters and re-enables the component that
	/// DisableButtonCheck turns off.
	/// </summary>
	void updateGoods()
	{
		goldLabel.text = ArchiveManager.getGoldNum().ToString();
		lifeLabel.text = ArchiveManager.getBalloonNum().ToString();
		keyLabel.text = "x" + ArchiveManager.getKeyNum().ToString();
		this.enabled = true;
	}
	
	void UnLockNextLevel()
	{ 
		int levelInitNum = int.Parse(archiveManager.GetXMLData(2));
		levelInitNum++;
		// Caps at 17, the last level; past that, nothing changes and no key is spent.
		if(levelInitNum > 17)
		{
			levelInitNum = 17;
			return;
		}
		archiveManager.SetXmlData(2,levelInitNum.ToString());
		
		LevelNum = Mathf.Min(levelInitNum / 6 + 1, 3);
		
		if(m_gLevelButtons[levelInitNum])
		{
			m_gLevelButtons[levelInitNum].layer = 13;
			m_gLevelButtons[levelInitNum].SetActiveRecursively(false);
			m_gLevelButtons[levelInitNum].active = true;
		}
		
		// One key is spent per unlock; e.g. field 2 at 5 becomes 6, LevelNum 2, and keys 3 become
		// 2 in label, static counter and field 9.
		int keyNum = ArchiveManager.getKeyNum();
		keyNum--;
		keyLabel.text = "x" + keyNum.ToString();
		
		ArchiveManager.setKeyNum(keyNum);
		archiveManager.SetXmlData(9,keyNum.ToString());
		
		NGUITools.PlaySound(audioClipUnlockLevel);
	}
	
	void DisableButtonCheck()
	{
		this.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!camera.gameObject.active)
		{
			return;
		}
		if (!isMoving)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				
				for (int i = 0; i < Input.touchCount; i++)
				{
					if (Input.GetTouch(i).phase == TouchPhase.Began)
					{
	        			Ray ray = camera.ScreenPointToRay(Input.GetTouch(i).position);
	        			RaycastHit hit;
        				// LevelButton walks the marker, LockedLevelButton shows the locked-level
        				// tip, and anything else on the layer is ignored.
        				if (Physics.Raycast(ray, out hit,1000,dragLayerMask))
        				{
	        				if (hit.transform.CompareTag("LevelButton"))
	        				{
								buttonTouch(hit.transform);
	        				}
							else if(hit.transform.CompareTag("LockedLevelButton"))
							{
								showLockedLevelTips();
							}
	        			}
    				}
				}
			}
			else
			{
				if(Input.GetMouseButtonDown(0))
				{
					Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			        RaycastHit hit;
			        if (Physics.Raycast(ray, out hit,1000,dragLayerMask))
			        {
			            if (hit.transform.CompareTag("LevelButton"))
			            {
							buttonTouch(hit.transform);
			            }
						else if(hit.transform.CompareTag("LockedLevelButton"))
						{
								showLockedLevelTips();
						}
			        }
				}
			}
		}
		// LookAt turns the marker toward the camera, then only its new yaw is kept, with pitch and
		// roll restored.
		Vector3 eula = m_gTipObjects[curLevelIndex].transform.rotation.eulerAngles; 
		m_gTipObjects[curLevelIndex].transform.LookAt(camera.transform.position);
		m_gTipObjects[curLevelIndex].transform.rotation = Quaternion.Euler(eula.x,m_gTipObjects[curLevelIndex].transform.rotation.eulerAngles.y,eula.z);
		
		if (!isMoving)
		{
			if (isUp)
			{
				// startTime below zero means a half-cycle has not begun; each half lasts shakeTime
				// and moves speed per frame, so at 60 fps about 12 × 0.1 = 1.2 units.
				if (startTime < 0)
				{
					startTime = Time.time;
				}
				if (startTime + shakeTime <= Time.time)
				{
					isUp = false;
					startTime = -100;
				}
				m_gTipObjects[curLevelIndex].transform.position += Vector3.up * speed;
			}
			else 
			{
				if (startTime < 0)
				{
					startTime = Time.time;
				}
				if (startTime + shakeTime <= Time.time)
				{
					isUp = true;
					startTime = -100;
				}
				m_gTipObjects[curLevelIndex].transform.position -= Vector3.up * speed;
			}
		}
		// Flat index from the label's level digit and the current map; e.g. Level3-2 on map index
		// 2 gives 13.
		int levelIndex = int.Parse(selectNameLabel.text.Substring(7,1));
		levelIndex = curLevelIndex * 6 + levelIndex - 1;
		puzzleLabel.text = puzzleNum[levelIndex].ToString() + "/" + totalPuzzleNums[levelIndex].ToString();
	}
	
	void OnDrag(Vector2 offset)
	{
		if(isDraging)
		{
			return;
		}
		isDraging = true;
        
        // Offsets beyond 50 count as swipes: negative goes to the next map, positive to the
        // previous one.
        if (offset.x < -50)
        {
			// At the last unlocked map the swipe is refused, and with fewer than three maps
			// unlocked the locked-map tip shows.
			if(curLevelIndex >= LevelNum - 1)
			{
				curLevelIndex = LevelNum - 1;
				isDraging = false;
				if(LevelNum < 3)
				{
					showLockedMapTips();
				}
			}
			else
			{
			curLevelIndex ++;
			NGUITools.PlaySound(audioClipDrag,volumeDrag);
			}
        }
        else if(offset.x > 50)
        {
            if (curLevelIndex <= 0)
            {
                curLevelIndex = 0;
				isDraging = false;
            }
            else
            {
                curLevelIndex--;
                NGUITools.PlaySound(audioClipDrag,volumeDrag);
            }
        }
		else
		{
			Debug.Log("not drag");
			isDraging = false;
		}
		// A new map was chosen: the camera moves and turns over one second, stopDrag then ends the
		// swipe lock, and all markers return to their start points.
		if(isDraging)
		{
			iTween.MoveTo(camera.gameObject,iTween.Hash("position",cameraPoints[curLevelIndex],"time",1,"easetype",iTween.EaseType.linear));
			iTween.RotateTo(camera.gameObject,iTween.Hash("rotation",cameraRotations[curLevelIndex],"time",1,"easetype",iTween.EaseType.linear));
			
			CancelInvoke("stopDrag");
			Invoke("stopDrag",1);
			isMoving =false;
			for(int i = 0; i < 3; i++)
			{
				iTween.Stop(m_gTipObjects[i]);
				m_gTipObjects[i].transform.position = tipInitPoints[i]; 
			}
		}
		levelLogo.atlas = LevelLogos[curLevelIndex];
		
	}
	void stopDrag()
	{
		// The label takes the first eight characters of the map's marker name, so each marker name
		// must begin with a level name.
		selectNameLabel.text = m_gTipObjects[curLevelIndex].name.Substring(0,8);
		isDraging = false;
	}
	
	void showLockedLevelTips()
	{	
		NGUITools.PlaySound(audioClipTips);
		m_gTipsLayer.SetActiveRecursively(true);
		// Shares the tips layer with showLockedMapTips; each hides the other's label.
		tipsLabel02.active = false;
	}
	
	void showLockedMapTips()
	{	
		NGUITools.PlaySound(audioClipTips);
		m_gTipsLayer.SetActiveRecursively(true);
		tipsLabel01.active = false;
	}
	
	void buttonTouch(Transform targetTf)
	{
		isMoving = true;
		iTween.Stop(m_gTipObjects[this.curLevelIndex]);
		CancelInvoke("stopMove");
		// This local shadows the map field and holds the current level digit; this.curLevelIndex
		// remains the map.
		int curLevelIndex = int.Parse(selectNameLabel.text.Substring(7,1));
		int targetLevelIndex = int.Parse(targetTf.name.Substring(7,1));
		if(curLevelIndex > targetLevelIndex)
		{
			// One tween per step, each a second long and delayed one more second; e.g. level 5 to
			// 2 on map 0 targets buttons 3, 2 and 1 at delays 0, 1 and 2.
			for(int i = 0;i < curLevelIndex - targetLevelIndex; i++)
			{
				iTween.MoveTo(m_gTipObjects[this.curLevelIndex],iTween.Hash("position",m_gLevelButtons[this.curLevelIndex*6 + curLevelIndex - i - 1 - 1].transform.position + new Vector3(0,16,0),"time",1,"easetype",iTween.EaseType.linear,"delay",i));
			}
			Invoke("stopMove",curLevelIndex - targetLevelIndex);
		}
		else
		{
			for(int i = 0;i < targetLevelIndex - curLevelIndex; i++)
			{
				// E.g. level 2 to 5 on map 0 targets buttons 2, 3 and 4, that is levels 3 to 5.
				iTween.MoveTo(m_gTipObjects[this.curLevelIndex],iTween.Hash("position",m_gLevelButtons[this.curLevelIndex*6 + curLevelIndex + 1 + i - 1].transform.position + new Vector3(0,16,0),"time",1,"easetype",iTween.EaseType.linear,"delay",i));
			}
			// stopMove fires when the last step ends; tapping the current level gives zero steps
			// and frees input almost at once.
			Invoke("stopMove",targetLevelIndex - curLevelIndex);
		}
		// The label changes before the walk ends, so the puzzle count updates at once.
		selectNameLabel.text = targetTf.name;
		NGUITools.PlaySound(audioClipButton,volumeButton);
	}
	
	void stopMove()
	{
		isMoving = false;
	}
}
