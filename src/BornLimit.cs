/*
 * Marks a save point with a trigger box. The first time a Player-tagged collider stays inside, it
 * records the save time and plays the saving animation and sound. Visibility callbacks then switch
 * between the idle and saved loops, or stop the animation.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Camera/AreaLimit/BornLimit")]
[RequireComponent(typeof(BoxCollider))]
public class BornLimit : MonoBehaviour {

	BoxCollider m_BoxCollider;
	/// <summary>
	/// Stays 0 until the point is activated, and SaveList treats 0 as not yet reached.
	/// </summary>
	[System.NonSerialized]
	public float m_fSaveTime;
	bool isActived = false;
	public AudioClip audioClipSave;
	public float volumeSave = 1f;

	// Use this for initialization
	void Start () {
		m_BoxCollider = GetComponent<BoxCollider>();
		m_BoxCollider.isTrigger = true;

		animation.Play("act_savePointIdle");
		animation["act_savePointSaving"].wrapMode = WrapMode.Once;

		// An event at the end of the saving clip calls OnBecameVisible, so the saved loop starts
		// once saving finishes.
		AnimationEvent animEvent = new AnimationEvent();
		animEvent.functionName = "OnBecameVisible";
		animEvent.time = animation["act_savePointSaving"].clip.length;
		animation["act_savePointSaving"].clip.AddEvent(animEvent);
	}

	void OnTriggerEnter(Collider _collider) 
	{
	}

	void OnTriggerStay(Collider _collider) 
	{
		if( isActived == false && _collider.gameObject.CompareTag("Player") ) {
			isActived = true;
			m_fSaveTime = Time.time;
			animation.Play("act_savePointSaving");
			NGUITools.PlaySound(audioClipSave, volumeSave);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon( gameObject.transform.position ,"IconBorn.tif");
	}

	void OnBecameVisible ()
	{
		Debug.Log("see");
		if( isActived == false ) {
			animation.Play("act_savePointIdle");
		} else {
			animation.Play("act_savePointSaved");
		}
	}

	void OnBecameInvisible ()
	{
		Debug.Log("unsee");
		animation.Stop();
	}
}
