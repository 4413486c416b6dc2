/*
 * Each frame checks every puzzle transform whose matching m_gameUI.puzzles entry is false. When
 * the owl is near one, it plays the close animation and enables one of two audio sources; when
 * none is near, it turns both sources off and returns to idle.
 */
using UnityEngine;

public class OwlControl : MonoBehaviour {

    public Transform[] puzzleTfs;
	public AudioSource audioSourceClose01;
	public AudioSource audioSourceClose02;
	
    private Transform selfTf;
	public GameUI m_gameUI;
    // Use this for initialization
    void Start()
    {
        selfTf = transform;
        audioSourceClose01.enabled = false;
		audioSourceClose02.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        bool isCloseOwl = false;
        // When several puzzles are in range, the last one checked decides which audio source stays
        // on.
        for (int i = 0; i < puzzleTfs.Length; ++i)
        {
            // Null transforms and entries already marked true in puzzles are skipped; puzzles is
            // indexed in step with puzzleTfs.
            if (puzzleTfs[i] && !m_gameUI.puzzles[i])
            {
                float distanceX = Mathf.Abs(selfTf.position.x - puzzleTfs[i].position.x);
                float distanceY = Mathf.Abs(selfTf.position.y - puzzleTfs[i].position.y);
                Debug.Log("distance:"+distanceX);
                // Within 5 units horizontally audioSourceClose02 plays, and from 5 to 15 units
                // audioSourceClose01 plays, both within 30 units vertically; for example, dx 10
                // picks audioSourceClose01.
                if (distanceX <= 5 && distanceY <= 30)
                {
                	// Audio is left untouched only when the Sound key exists and is 0; an unset
                	// key counts as on.
                	if( PlayerPrefs.HasKey("Sound") && PlayerPrefs.GetInt("Sound") == 0 ){}
					else {
						audioSourceClose02.enabled = true;
					    audioSourceClose01.enabled = false;
					}
                    animation.CrossFade("act_owlClose01");
                    isCloseOwl = true;
                }
                else if (distanceX <= 15 && distanceY <= 30)
                {
					if( PlayerPrefs.HasKey("Sound") && PlayerPrefs.GetInt("Sound") == 0 ){}
					else {
					    audioSourceClose01.enabled = true;
					    audioSourceClose02.enabled = false;
					}
                    animation.CrossFade("act_owlClose01");
                    isCloseOwl = true;
                }
            }
        }
        if (!isCloseOwl)
        {
			audioSourceClose02.enabled = false;
			audioSourceClose01.enabled = false;
            animation.CrossFade("act_owlIdle");
        }
    }
}
