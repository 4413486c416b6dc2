/*
 * Breaks a reward case when it is attacked and raises a prop out of it. BeAttack schedules
 * NewPorps only once, half a second later. NewPorps disables the colliders, plays the break
 * animation and sound, and destroys the case after 2 seconds. It also spawns the prop, which
 * iTween lifts to m_fRiseUpHeight and then lowers to m_fStopHeight above the propStartPos child.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class RewardscaseBreak : MonoBehaviour {
    public float m_fRiseUpHeight = 25f;
    public float m_fStopHeight = 1f;
    public float m_fTime = 1f;
	
	public GameObject effect;
	
	public GameObject m_gPorpsPre;
	
	public int puzzleIndex=0;

    public float m_fPos_Z = 0;
    bool m_bHadCreated = false;
	
	public AudioClip audioClipBroken;
	public float volumeBroken = 1;
	
	// Use this for initialization
	void Start () {
        effect.SetActiveRecursively(false);
	}

    void ReInstanll()
    {
        CancelInvoke();
		GetComponent<BoxCollider>().enabled = true;
    }

    public void BeAttack()
    {
        if (!m_bHadCreated)
        {
            m_bHadCreated = true;
            Invoke("NewPorps", 0.5f);
        }
    }

    void NewPorps()
    {
		NGUITools.PlaySound(audioClipBroken,volumeBroken);
		GetComponent<BoxCollider>().enabled=false;
		transform.GetComponentInChildren<BoxCollider>().enabled=false;
        animation.Play("rewardscaseBreak");
        Destroy(transform.gameObject, 2);

		if (effect)
        {
            effect.SetActiveRecursively(true);
            Destroy(effect, 0.8f);
        }
        Vector3 targetPosition = transform.Find("propStartPos").position;
        Vector3 risePos = targetPosition + new Vector3(0, m_fRiseUpHeight);
        Vector3 stopPos = targetPosition + new Vector3(0, m_fStopHeight);
        risePos.z = m_fPos_Z;
        stopPos.z = m_fPos_Z;
        // m_fTime is shared out in proportion to the heights. With 25, 1 and 1, the rise takes
        // 25/26 ≈ 0.96 s and the drop takes 24/26 ≈ 0.92 s.
        float riseTime = m_fTime * m_fRiseUpHeight / (m_fRiseUpHeight + m_fStopHeight);
        float stopTime = m_fTime * (m_fRiseUpHeight - m_fStopHeight) / (m_fRiseUpHeight + m_fStopHeight);

        GameObject propOpen = Instantiate(m_gPorpsPre) as GameObject;

        // puzzleIndex is passed on only when the spawned prop has a PuzzleIndex component.
        if (propOpen.GetComponent<PuzzleIndex>())
        {
            propOpen.GetComponent<PuzzleIndex>().index = puzzleIndex;
        }

        propOpen.transform.position = targetPosition;
        targetPosition.y += m_fStopHeight;
        targetPosition.z = m_fPos_Z;
        iTween.MoveTo(propOpen, iTween.Hash("position", risePos, "time", riseTime, "easetype", iTween.EaseType.easeOutCirc));
        // The drop tween starts 0.1 s before the rise is due to end.
        iTween.MoveTo(propOpen, iTween.Hash("position", stopPos, "time", stopTime, "easetype", iTween.EaseType.easeInSine, "delay", riseTime - 0.1f));
    }
}
