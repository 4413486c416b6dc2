/*
 * Holds static game flags shared by every scene: the menu index (starting at 1), a paused flag,
 * and a CG-playing flag.
 */
using UnityEngine;

public class GameState : MonoBehaviour {

	static int menuIndex =1;
	
	public static bool isCGPlaying = true;
	static bool ispause;
	public static int getMenuIndex()
	{
		return menuIndex;
	}
	public static void setMenuIndex(int index)
	{
		menuIndex = index;
	}
	public static void pause()
	{
		ispause =true;
	}
	public static void play()
	{
		ispause = false;
	}
	
	public static bool isPause()
	{
		return ispause;
	}
}
