/*
 * Gates a prop button on the count shown in propLabel, which is parsed from the text after its
 * first character. Update shows propIconAtlas[1] when the count is positive and propIconAtlas[0]
 * otherwise. Clicking a key prop with a positive count sends callbackFunction to eventReseaver;
 * otherwise it plays the tip sound and shows the tips layer.
 */
using UnityEngine;

public class PropControl : MonoBehaviour {
	
	public enum PropType
	{
		eHPProp,
		eKeyProp,
		eOwlProp,
		eBalloonProp,
		
	}
	
	public GameObject m_gTipsLayer;
	public TextMesh propLabel;
	public PropType type = PropType.eKeyProp;
	public GameObject eventReseaver;
	public string callbackFunction;
	public UISprite propIcon;
	public UIAtlas[] propIconAtlas;
	
	
	public AudioClip audioClipTips;
	
	void Start() {
	
	}
	
	void OnClick() {
		if(type == PropType.eKeyProp)
		{
			// For example, a label "x3" gives 3; the rest of the label must be an integer for
			// int.Parse.
			int currencyNum = int.Parse(propLabel.text.Substring(1, propLabel.text.Length-1));
			if(currencyNum>0)
			{
				eventReseaver.SendMessage(callbackFunction, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				NGUITools.PlaySound(audioClipTips);
				m_gTipsLayer.SetActiveRecursively(true);
			}
		}
	}
	
	void Update()
	{
		int currencyNum = int.Parse(propLabel.text.Substring(1, propLabel.text.Length-1));
		if(currencyNum > 0)
		{
			propIcon.atlas = propIconAtlas[1];
		}
		else
		{
			propIcon.atlas = propIconAtlas[0];
		}
	}
}
