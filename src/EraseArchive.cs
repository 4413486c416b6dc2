/*
 * Erases the first selected save slot after confirmation. A click records the slot's position,
 * shows the tips layer and plays a sound, and OnOK then erases that slot. When no slot is
 * selected, a click does nothing.
 */
using UnityEngine;

public class EraseArchive : MonoBehaviour {
	
	public GameObject m_gTipsLayer;
	
	public AudioClip audioClipTips;
	
	public ArchiveControl[] m_gArchives = new ArchiveControl[3];
	
	
	private int eraseIndex=-1;

	// Use this for initialization
	void Start () {
		
		m_gTipsLayer.SetActiveRecursively(false);
	}
	
	void OnClick()
	{
		
		for(int i = 0; i < m_gArchives.Length; i++)
		{
			if(m_gArchives[i].isSelected)
			{
				eraseIndex=i;
				showConfirmLayer();
				NGUITools.PlaySound(audioClipTips);
				break;
			}
		}
	}
	
	public void OnOK()
	{
		m_gTipsLayer.SetActiveRecursively(false);
		m_gArchives[eraseIndex].EraseArchive();
	}
	
	public void OnCancel()
	{
		m_gTipsLayer.SetActiveRecursively(false);
	}
	
	void showConfirmLayer () {
		m_gTipsLayer.SetActiveRecursively(true);
	}
	
}
