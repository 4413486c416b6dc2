/*
 * Runs an end-of-mission result screen. Start fills in the collected counts, hides every letter
 * and puzzle graphic by setting its alpha to zero, then schedules a timeline with Invoke: letters
 * at 0 s, puzzle pieces at 2 s, the puzzle count text at 5 s and the buttons at 6 s. Each step
 * reads the current mission's encrypted bitmasks from GameCollection and fades in only the
 * collected items. The letter and puzzle steps may also record a first-time completion flag. Once
 * data has been saved, the buttons lead to mission select or a restart.
 */
using UnityEngine;

public class PlayEndGUI : MonoBehaviour
{
	public Transform m_fontBamboo;
	public Transform m_fontCandy;
	public Transform m_fontGold;
	public Transform m_fontPuzzle;
	public Transform[] m_Puzzle;
	public Transform m_PuzzleAll;
	public Transform m_PuzzleBroad;
	
	public Transform[] m_Brinono;
	public Transform m_BrinonoBroad;
	
	private Rect m_rectMissionSelect;
	private Rect m_rectRestart;
	
	private bool m_bShowButtons;
	
	public GUIStyle m_btnMissionSelect;
	public GUIStyle m_btnRestart;
	private int m_iPuzzleCount;
	
	// Use this for initialization
	void Start ()
	{
		// Mission select is anchored 30 px from the right edge and restart 30 px from the left,
		// both 20 px above the bottom.
		m_rectMissionSelect = new Rect(Screen.width-30-m_btnMissionSelect.normal.background.width, Screen.height-20-m_btnMissionSelect.normal.background.height, m_btnMissionSelect.normal.background.width, m_btnMissionSelect.normal.background.height);
		m_rectRestart = new Rect(30, Screen.height-20-m_btnRestart.normal.background.height, m_btnRestart.normal.background.width, m_btnRestart.normal.background.height);
		m_fontBamboo.guiText.text = GameCollection.s_iBamboo.Decrypt().ToString();
		m_fontCandy.guiText.text = GameCollection.s_iCandy.Decrypt().ToString();
		m_fontGold.guiText.text = GameCollection.s_iGold.Decrypt().ToString();
		// Placeholder text; PlayAnimaPuzzleFont replaces it with the real count.
		m_fontPuzzle.guiText.text = "0/5";
		SetTransformUnvisible(m_PuzzleBroad);
		SetTransformUnvisible(m_PuzzleAll);
		// Text is hidden through its material colour, because it has no guiTexture.
		SetFontUnvisible(m_fontPuzzle);
		SetTransformUnvisible(m_BrinonoBroad);
		
		foreach(Transform part in m_Brinono)
		{
			SetTransformUnvisible(part);	
		}
		
		foreach(Transform piece in m_Puzzle)
		{
			SetTransformUnvisible(piece);	
		}
		
		// Each delay is added onto the last, so the steps run in a fixed order that the puzzle
		// count text depends on.
		float m_InvokeTime = 0;
		Invoke("PlayAnimaAboutBrinono", m_InvokeTime);
		m_InvokeTime += 2;
		Invoke("PlayAnimaAboutPuzzle",m_InvokeTime);
		m_InvokeTime += 3;
		Invoke("PlayAnimaPuzzleFont",m_InvokeTime);
		m_InvokeTime += 1;
		// Runs immediately, not as part of the delayed sequence.
		GameCollection.SetMissionScoreNow(1);
		
		Invoke("SetButtonShow", m_InvokeTime);
	}
	
	private void PlayAnimaAboutBrinono()
	{
		GameCollection.sMissionLittleInfo m_NowMission =  GameCollection.GetNowMissionInfo();
		// FadeTo's last argument is a duration, so each collected letter fades in over one second
		// longer than the previous one (2, 3, 4, 5 s), and they finish one after another.
		float m_InvokeTime = 2;
		
		iTween.FadeTo(m_BrinonoBroad.gameObject, 1, 0.5f);
		if ((m_NowMission.m_eBrinono.Decrypt() & (int)GameCollection.eLetterBrinono.e_LetterBrinono_K) != 0)
		{
			iTween.FadeTo(m_Brinono[0].gameObject, 1, m_InvokeTime);	
			++m_InvokeTime;
		}
		if((m_NowMission.m_eBrinono.Decrypt() & (int)GameCollection.eLetterBrinono.e_LetterBrinono_U) != 0)
		{
			iTween.FadeTo(m_Brinono[1].gameObject, 1, m_InvokeTime);	
			++m_InvokeTime;
		}
		if((m_NowMission.m_eBrinono.Decrypt() & (int)GameCollection.eLetterBrinono.e_LetterBrinono_M) != 0)
		{
			iTween.FadeTo(m_Brinono[2].gameObject, 1, m_InvokeTime);	
			++m_InvokeTime;
		}
		if((m_NowMission.m_eBrinono.Decrypt() & (int)GameCollection.eLetterBrinono.e_LetterBrinono_A) != 0)
		{
			iTween.FadeTo(m_Brinono[3].gameObject, 1, m_InvokeTime);	
			++m_InvokeTime;
		}
		
		//分离四块熊猫单位就不能有完整图了
		if((m_NowMission.m_eBrinono.Decrypt() & (int)GameCollection.eLetterBrinono.e_LetterBrinono_EverGet) == 0)
		{
			// The ever-got flag is recorded only when the decrypted mask equals the full-word
			// value exactly and the flag was not already set; any other mask passes
			// e_LetterBrinono_NULL instead.
			if(m_NowMission.m_eBrinono.Decrypt() == (int)GameCollection.eLetterBrinono.e_LetterBrinono_BRINONO)
			{
				GameCollection.AddLetter(GameCollection.eLetterBrinono.e_LetterBrinono_EverGet);
			}
			else
			{
				GameCollection.AddLetter(GameCollection.eLetterBrinono.e_LetterBrinono_NULL);	
			}
		}
	}
	
	private void PlayAnimaAboutPuzzle()
	{
		GameCollection.sMissionLittleInfo m_NowMission = GameCollection.GetNowMissionInfo();
		// Durations start at 4 s and grow by one second per collected piece, as with the letters.
		float m_InvokeTime = 4;
		// Reset on each call; PlayAnimaPuzzleFont reads this count three seconds later, so that
		// step must come after this one.
		m_iPuzzleCount = 0;
		
		iTween.FadeTo(m_PuzzleBroad.gameObject, 1, 0.5f);
		if ((m_NowMission.m_ePuzzle.Decrypt() & (int)GameCollection.ePuzzle.e_Puzzle_Up) != 0)
		{
			iTween.FadeTo(m_Puzzle[0].gameObject, 1, m_InvokeTime);

			++m_InvokeTime;
			++m_iPuzzleCount;
		}
		if((m_NowMission.m_ePuzzle.Decrypt() & (int)GameCollection.ePuzzle.e_Puzzle_Left) != 0)
		{
			iTween.FadeTo(m_Puzzle[1].gameObject, 1, m_InvokeTime);//(火鸡)

			++m_InvokeTime;
			++m_iPuzzleCount;
		}
		if((m_NowMission.m_ePuzzle.Decrypt() & (int)GameCollection.ePuzzle.e_Puzzle_Down) != 0)
		{
			iTween.FadeTo(m_Puzzle[2].gameObject, 1, m_InvokeTime);//(老瓦)
		 	++m_InvokeTime;
			++m_iPuzzleCount;
		}
		if((m_NowMission.m_ePuzzle.Decrypt() & (int)GameCollection.ePuzzle.e_Puzzle_Right) != 0)
		{
			iTween.FadeTo(m_Puzzle[3].gameObject, 1, m_InvokeTime);//(青苹果)

			++m_InvokeTime;
			++m_iPuzzleCount;
		}
		if((m_NowMission.m_ePuzzle.Decrypt() & (int)GameCollection.ePuzzle.e_Puzzle_Middle) != 0)
		{
			iTween.FadeTo(m_Puzzle[4].gameObject, 1, m_InvokeTime);//(玉米)
			++m_InvokeTime;
			++m_iPuzzleCount;
		}
	}
	
	private void PlayAnimaPuzzleFont()
	{
		iTween.FadeTo(m_fontPuzzle.gameObject, 1, 0.5f);
		// The complete picture appears instantly, not faded, only when all five piece bits were
		// set.
		if (m_iPuzzleCount == 5)
		{
			m_PuzzleAll.guiTexture.color = new Color(m_PuzzleAll.guiTexture.color.r, m_PuzzleAll.guiTexture.color.g, m_PuzzleAll.guiTexture.color.b, 1);
		}
		m_fontPuzzle.guiText.text = m_iPuzzleCount.ToString() + "/5";
		GameCollection.sMissionLittleInfo m_NowMission =  GameCollection.GetNowMissionInfo();
		// Records the all-pieces flag the first time the mask equals e_Puzzle_ALL, and leaves it
		// alone afterwards.
		if((m_NowMission.m_ePuzzle.Decrypt() & (int)GameCollection.ePuzzle.e_Puzzle_EverGet)==0)
		{
			if(m_NowMission.m_ePuzzle.Decrypt() == (int)GameCollection.ePuzzle.e_Puzzle_ALL)
			{
				GameCollection.AddPuzzle(GameCollection.ePuzzle.e_Puzzle_EverGet);
			}
		}
		
	}
	
	void OnGUI()
	{
		if(m_bShowButtons)
		{
			// Buttons have empty text and take their look entirely from the style backgrounds that
			// also set their size in Start.
			if (GUI.Button(m_rectMissionSelect, string.Empty, m_btnMissionSelect))
			{
				GameCollection.LoadMissionSelectNow();
			}
			if (GUI.Button(m_rectRestart, string.Empty, m_btnRestart))
			{
				GameCollection.LoadLevelLoadingNow();
			}
		}
	}
	
	/// <summary>
	/// Changes only alpha and keeps the texture's existing tint.
	/// </summary>
	private void SetTransformUnvisible(Transform _tf)
	{
		_tf.guiTexture.color = new Color(_tf.guiTexture.color.r, _tf.guiTexture.color.g, _tf.guiTexture.color.b, 0);
	}
	
	private void SetFontUnvisible(Transform _tf)
	{
		_tf.guiText.material.color = new Color(_tf.guiText.material.color.r, _tf.guiText.material.color.g, _tf.guiText.material.color.b, 0);
	}
	
	private void SetButtonShow()
	{
		// Data is saved before the buttons appear, so leaving the scene always comes after the
		// save.
		GameInfoSaveLoad.SaveData();
		m_bShowButtons = true;	
	}
}
