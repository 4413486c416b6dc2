/*
 * Puts out a fire on the first player touch. It untags the hurt area, disables this trigger,
 * removes the fire and shows smoke for half a second. It then reveals the hidden rewards and sends
 * each of them getReward.
 */
using UnityEngine;

public class FirecircleControl : MonoBehaviour {
	public GameObject fireEff;
	public GameObject smokeEff;
	
	public GameObject[] rewards;
	public int rewardnum;
	public GameObject hurtArea;
	
	public AudioClip audioClipSlake;
	public float volumeSlake = 1;
	
	// Use this for initialization
	void Start () {
		for(int i=0;i<rewardnum;++i)
		{
			rewards[i].SetActiveRecursively(false);
		}
		
		smokeEff.SetActiveRecursively(false);
	}
	
	void OnTriggerEnter(Collider _collider)
	{
		if (_collider.gameObject.CompareTag("Player"))
		{
			
			// Untagging the hurt area and disabling the box collider stop the effect from running
			// a second time.
			hurtArea.tag="Untagged";
			GetComponent<BoxCollider>().enabled=false;
			
			Destroy(fireEff);
			smokeEff.SetActiveRecursively(true);
			Destroy(smokeEff,0.5f);
			for(int i=0;i<rewardnum;++i)
			{
				rewards[i].SetActiveRecursively(true);
				rewards[i].SendMessage("getReward",SendMessageOptions.DontRequireReceiver);
			}
			NGUITools.PlaySound(audioClipSlake,volumeSlake);
		}
	}
}
