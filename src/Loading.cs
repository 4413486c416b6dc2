/*
 * Runs a loading screen: a player model loops a run animation while sliding left and wrapping
 * back, and after loadTime seconds a black overlay fades in and the scene named by Globe.loadName
 * starts loading asynchronously. Awake schedules loadLevel, and loadLevel then schedules
 * loadScene.
 */
using UnityEngine;

public class Loading : MonoBehaviour {
	public GameObject blackLayer;
	public float loadTime = 20f;
	public GameObject player;
	public float moveSpeed = 10f;
	public float initPosition = 9f;
	float time;
	private float fps = 30f;
	private int nowFram = 0;
	AsyncOperation async;
	float progress = 0;
	void Awake() {
		blackLayer.active = false;
		blackLayer.renderer.material.color = new Color(0, 0, 0, 0);
		Invoke("loadLevel", loadTime);
	}
	
	void loadLevel() {
		blackLayer.active = true;
		iTween.FadeTo(blackLayer, 0.8f, 1.0f);
		Invoke("loadScene", 0.0f);

	}
	
	void loadScene() {
		Application.LoadLevelAsync(Globe.loadName);
	}

	void Update()
	{
		player.animation.Play("act_herorun0000");
		player.transform.position += Vector3.left * moveSpeed * Time.deltaTime;
		// With initPosition 9, reaching x <= -9 puts the player back at x = 9, so the run loops
		// across the screen.
		if(player.transform.position.x <= -initPosition && initPosition > 0
		   || player.transform.position.x >= -initPosition && initPosition < 0)
		   player.transform.position = new Vector3(initPosition, player.transform.position.y, player.transform.position.z);
    }

    void DrawAnimation(Texture2D[] tex)
    {
        
        time += Time.deltaTime;
        // At fps 30 the frame advances once 1/30 s has built up, and the index wraps to 0 after
        // the last texture.
        if (time >= (1.0d / fps))
        {
            ++nowFram;
            time = 0.0f;
            if (nowFram >= tex.Length)
            {
                nowFram = 0;
            }
        }
		
		GUI.DrawTexture(new Rect(100, 100, 40, 60), tex[nowFram]);
		GUI.Label(new Rect(100, 180, 300, 60), "lOADING!!!!!" + progress);
    }
}
