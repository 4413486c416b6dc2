/*
 * Level-complete window. Start hides it; show fills in name, logo, gold and puzzle counts, plays
 * Window-up and calls showRewardInfo a second later. That slides the gold and puzzle panels to
 * their target points, and four seconds on hideLayer either tweens the window up and starts the
 * puzzle tally a second later, or loads LoadingBackMission. The tally is chosen in show: every
 * puzzle collected and this level's flag in CalPuzzle plus archive index still 0.
 */
using UnityEngine;

public class LevelClear : MonoBehaviour
{
	public TextMesh levelName;
	
	public GameObject m_gGoldCal;
	public GameObject m_gPuzzleCal;
	
	public TextMesh goldLabel;
	public TextMesh puzzleLabel;
	
	public PuzzleCollection puzzleCalLayer;
	
	private bool showPuzzleCalLayer;
	private int levelIndex;
	
	public UISprite levelLogo;
	public UIAtlas[] LevelLogos;
	private int archiveIndex;
	
	public Transform[] targetPoint = new Transform[2];
	public float moveTime = 0.5f;
	// Use this for initialization
	void Start () {
		puzzleCalLayer.gameObject.SetActiveRecursively(false);
		gameObject.SetActiveRecursively(false);
	}
	
	public void show(int index,int goldNum,int puzzleNum,int totalPuzzle,int arcIndex)
	{
		levelName.text = "  Clear " + Application.loadedLevelName;
		levelIndex = index;
		// Levels 1–6, 7–12 and 13–18 use atlases 0, 1 and 2; any higher index keeps the current
		// atlas.
		if(index <= 6)
		{
			levelLogo.atlas = LevelLogos[0];
		}
		else if(index <= 12)
		{
			levelLogo.atlas = LevelLogos[1];
		}
		else if(index <= 18)
		{
			levelLogo.atlas = LevelLogos[2];
		}
		gameObject.SetActiveRecursively(true);
		animation.Play("Window-up");
		goldLabel.text = goldNum.ToString();
		puzzleLabel.text = puzzleNum.ToString() + "/" + totalPuzzle.ToString();
		
		Invoke("showRewardInfo",1);
		
		archiveIndex = arcIndex;
		string puzzleCal = PlayerPrefs.GetString("CalPuzzle" + archiveIndex);
		Debug.Log("PUZZLECAL:"+puzzleCal);
		
		Debug.Log("puzzle:"+puzzleNum);
		Debug.Log("totalPuz:"+totalPuzzle);
		
		// The flag string is read from its end: index 1 reads character 17 and index 18 reads
		// character 0, so it needs at least 18 characters.
		Debug.Log("IsCal:"+puzzleCal.Substring(18-index,1));
		
		if(puzzleNum >= totalPuzzle)
		{
			if(puzzleCal.Substring(18-index,1) == "0")
			{
				showPuzzleCalLayer = true;
			}	
		}
	}
	
	void calPuzzle()
	{
		puzzleCalLayer.calPuzzle(levelIndex,archiveIndex);
	}
	
	void hideLayer()
	{
		if(showPuzzleCalLayer)
		{
			TweenPosition.Begin(this.gameObject,0.5f,new Vector3(0,330,0));
			Invoke("calPuzzle",1f);
		}
		else
		{
			Application.LoadLevelAsync("LoadingBackMission");
		}
	}
	
	public void showRewardInfo()
	{
		if(showPuzzleCalLayer)
		{
			puzzleCalLayer.gameObject.SetActiveRecursively(true);
			puzzleCalLayer.initPuzzle(archiveIndex);
		}
		float action_stay_time = 4;
		iTween.MoveTo(m_gGoldCal,iTween.Hash("position",targetPoint[0].position,"time",moveTime,"delay",0.2f));
		iTween.MoveTo(m_gPuzzleCal,iTween.Hash("position",targetPoint[1].position,"time",moveTime,"delay",0.5f));
		Invoke("hideLayer",action_stay_time);
	}
}
