using UnityEngine;

/// <summary>
/// Holds references only; it has no behaviour.
/// </summary>
public class InputText : MonoBehaviour
{
	public UILabel label;
	public TextMesh textmesh;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
