/*
 * At start, stretches this object's x scale so a 480-by-320 layout matches the real screen's
 * aspect ratio in either orientation.
 */
using UnityEngine;

public class FixedScreen : MonoBehaviour {
	
	void Start () {
        Debug.Log("w:" + Screen.width+", h:" + Screen.height);
        if(Screen.width < Screen.height)
        {
            transform.localScale = new Vector3(transform.localScale.x*(Screen.height / 480f) / (Screen.width / 320f),transform.localScale.y,transform.localScale.z);

        }
        else
        {
            // Example: a 1136x640 screen gives (1136/480)/(640/320), about 1.18.
            transform.localScale = new Vector3(transform.localScale.x*(Screen.width / 480f) / (Screen.height / 320f) ,transform.localScale.y,transform.localScale.z);
        }

	}
}
