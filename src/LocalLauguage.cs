/*
 * Each frame shows btnNameEN on the attached TextMesh when Lauguage is 0 or unset, and btnNameCH
 * otherwise.
 */
using UnityEngine;

public class LocalLauguage : MonoBehaviour {
	public string btnNameEN;
	public string btnNameCH;
	private TextMesh textmesh;
	// Use this for initialization
	void Start () {
		textmesh = GetComponent<TextMesh>();
		if(!textmesh)
			enabled = false;
	}
	
	void Update () {
		if(PlayerPrefs.GetInt("Lauguage") == 0)
		{
			textmesh.text = btnNameEN;
		}
		else
		{
			textmesh.text = btnNameCH;
		}
	}
}
