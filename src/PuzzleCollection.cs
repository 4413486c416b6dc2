/*
 * Stores the lights for 18 levels per save slot as a string of '0' and '1' characters under
 * "CalPuzzle" plus the slot index. initPuzzle lights the lights from that string. calPuzzle marks
 * one level, saves the string, then loads the challenge level after 2 s if every light is on, or
 * the loading scene otherwise.
 */
using UnityEngine;
using System.Collections;
public class PuzzleCollection : MonoBehaviour {
	public GameObject[] lights;
	private bool isAllCollection = false;
	public GameObject stonegate;
	int totalLevelNum = 18;
	void Start () {
	
	}
	
	public void initPuzzle(int index)
	{
		// The stored string must hold at least totalLevelNum characters, because every index up to
		// 17 is read.
		string str = PlayerPrefs.GetString("CalPuzzle"+index);
		
        Debug.Log(str);
		char[] cStr = str.ToCharArray();
		for(int i=0; i<totalLevelNum; ++i)
		{
            if (cStr[i] == '1')
                lights[i].active = true;
            else
                lights[i].active = false;
		}
		
	}
	
	void loadChallengeLevel()
	{
		Application.LoadLevelAsync("Level3-7");
	}
	
	void LoadMenu()
	{
		Application.LoadLevelAsync("LoadingBackMission");
	}
	
	public void calPuzzle(int index, int archiveIndex)
	{
        // index is capped at 18, made zero-based and stored in reverse: level 1 maps to slot 17
        // and level 18 to slot 0. Index must be at least 1.
        if (index >= totalLevelNum)
        {
            index = totalLevelNum;
        }
        index--;
        isAllCollection = true;
		lights[totalLevelNum-1-index].active = true;
		string str = PlayerPrefs.GetString("CalPuzzle"+archiveIndex);
		char[] cStr = str.ToCharArray();
		cStr[totalLevelNum-1-index] = '1';
		str = new string(cStr);
		PlayerPrefs.SetString("CalPuzzle"+archiveIndex, str);
		Debug.Log(str);
		
		// isAllCollection stays true only if no light is inactive after this update.
		for(int i=0; i<totalLevelNum; ++i)
		{
			if(!lights[i].active)
			{
				isAllCollection = false;
				break;
			}
		}
		
		if(isAllCollection)
		{
			stonegate.animation.Play("Take 001");
			Invoke("loadChallengeLevel", 2);
		}
		else
		{
            Invoke("LoadMenu", 2);
		}
	}
	
    //显示灯
	IEnumerator showLights()
	{
		// Reads the unsuffixed CalPuzzle key and lights each '1' position with a 0.1 s pause; any
		// other character clears isAllCollection, and after 1 s the loading scene opens only when
		// that flag is false.
		string str = PlayerPrefs.GetString("CalPuzzle");
		char[] cStr = str.ToCharArray();
		for(int i=0; i<cStr.Length; ++i)
		{
			if(cStr[i] == '1')
			{
				lights[i].active = true;
			    yield return new WaitForSeconds(0.1f);
            }
			else
			{
                isAllCollection = false;
            }
		}
		
		yield return new WaitForSeconds(1);
		
		if(isAllCollection)
		{
		}
		else
		{
			Application.LoadLevelAsync("LoadingBackMission");
		}
	}
}
