/*
 * Each frame, starts an async load of the level named in GameCollection.s_strLoadLevelName and
 * clears the name, so the load is requested once.
 */
using UnityEngine;

public class ShortLoading : MonoBehaviour 
{
	void Update ()
    {
        if(string.Empty != GameCollection.s_strLoadLevelName)
        {
            Debug.Log(GameCollection.s_strLoadLevelName);
			Application.LoadLevelAsync(GameCollection.s_strLoadLevelName);

            //如果切換場景了，名字清掉
            GameCollection.s_strLoadLevelName = string.Empty;
        }
        else
        {
            Debug.Log("Load Mission Name Is Empty!");
        }
    }
}
