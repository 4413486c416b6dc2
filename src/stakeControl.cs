/*
 * Responds to a hit on a stake by lowering it and raising a second stake, then messages that stake
 * to release a monster. BeAttack waits 0.5 s and moves the two transforms 2.5 units apart
 * vertically over 0.5 s. It then sends comeUp, which activates the hidden monster, tweens it up by
 * m_fRiseUpHeight and drops it back with a bounce.
 */
using UnityEngine;

public class stakeControl : MonoBehaviour 
{
	public Transform monsterTf;
	
	private float moveDistance = 2.5f;
	private float addMonsterDelay = 0.5f;
	
	private Transform stakeTransfrom1 = null;
	public Transform stakeTransfrom2 = null;
	
	public float m_fRiseUpHeight  = 2.0f;
	public float m_fTime = 1.0f;

	public bool isAttacked = false;
	
	public AudioClip audioClipUp;
	public float volumeUp = 1;

	void Start()
	{
		stakeTransfrom1 = transform;
		
		if (monsterTf)
		{
			monsterTf.gameObject.SetActiveRecursively(false);
		}

	}
	
	public void BeAttack()
	{
		// isAttacked blocks repeat hits and is cleared only in comeUp.
		if (isAttacked == false)
		{
			isAttacked = true;
			Invoke("applyAttacked", 0.5f);
		}		
	 }
	
	private void comeUp()
	{
		isAttacked = false;
		
		if (monsterTf)
		{
			monsterTf.gameObject.SetActiveRecursively(true);
			Vector3 L_vector = monsterTf.position;
			L_vector.y += m_fRiseUpHeight;
			iTween.MoveTo(monsterTf.gameObject, iTween.Hash("position", L_vector, "time", m_fTime, "easetype", iTween.EaseType.easeOutCirc));
			L_vector.y -= m_fRiseUpHeight;
			// Starts after half of m_fTime and returns the monster to its original height.
			iTween.MoveTo(monsterTf.gameObject, iTween.Hash("position", L_vector, "time", m_fTime, "easetype", iTween.EaseType.easeOutBounce, "delay",m_fTime*0.5f));
			// Clearing monsterTf lets the release happen only once.
			monsterTf=null;
		}
	}
	
	private void applyAttacked()
	{
		NGUITools.PlaySound(audioClipUp, volumeUp);
		iTween.MoveBy(stakeTransfrom1.gameObject, new Vector3(0, -moveDistance, 0), addMonsterDelay);
		iTween.MoveBy(stakeTransfrom2.gameObject, new Vector3(0, moveDistance, 0), addMonsterDelay);
		Invoke("addBarrel", addMonsterDelay);
	}
	
	void addBarrel()
	{
		stakeTransfrom2.SendMessage("comeUp", SendMessageOptions.DontRequireReceiver);
	}
}
