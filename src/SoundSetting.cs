/*
 * Binds a checkbox to the Sound or Music preference, where a stored 0 means off and an unset key
 * means on. Start applies the saved state to the audiosourceBG sources and checks the box when
 * off. Each click flips the preference and the sources.
 */
using UnityEngine;

public class SoundSetting : MonoBehaviour {

	public enum SoundType
	{
		Sound,
		Music,
	}
	
	public SoundType type;
	private string SoundTypeString;
	private UICheckbox checkState;
	public AudioSource[] audiosourceBG;
	void Start() {
		checkState = transform.GetComponent<UICheckbox>();
		if(type == SoundType.Sound)
		{
			SoundTypeString = "Sound";
		} else {
			SoundTypeString = "Music";
		}
		if(PlayerPrefs.HasKey(SoundTypeString) && (PlayerPrefs.GetInt(SoundTypeString) == 0))
		{
			// Only audiosourceBG[0] is tested before both entries are used, so the array needs two
			// elements whenever the first is set.
			if(audiosourceBG[0])
			{
				this.audiosourceBG[0].enabled = false;
				this.audiosourceBG[1].enabled = false;
			}
			// The box is set only in the off state, so checked means muted.
			if(checkState)
				checkState.Set(true);
		}
		else
		{
			if(audiosourceBG[0])
			{
				this.audiosourceBG[0].enabled = true;
				this.audiosourceBG[1].enabled = true;
			}
		}
			
	}
	
	/// <summary>
	/// The flip follows the stored value, not the checkbox state.
	/// </summary>
	void OnClick() {
		if(PlayerPrefs.HasKey(SoundTypeString) && (PlayerPrefs.GetInt(SoundTypeString) == 0))
		{
			if(audiosourceBG[0])
			{
				this.audiosourceBG[0].enabled = true;
				this.audiosourceBG[1].enabled = true;
			}
			PlayerPrefs.SetInt(SoundTypeString, 1);
		}
		else
		{
			if(audiosourceBG[0])
			{
				this.audiosourceBG[0].enabled = false;
				this.audiosourceBG[1].enabled = false;
			}
			PlayerPrefs.SetInt(SoundTypeString, 0);
		}
	}
}
