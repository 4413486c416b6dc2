/*
 * Makes coin bags act as exclusive checkboxes. A click toggles selection, stores goodsIndex under
 * SelectGood (or -1 when deselected), and clears every bag in coinbags.
 */
using UnityEngine;

public class SelectCoinBag : MonoBehaviour {
	
	private bool isSelected = false;
	public SelectCoinBag[] coinbags = new SelectCoinBag[2];
	public int goodsIndex = 4;
	void OnClick() {
		isSelected = !isSelected;
		if(isSelected)
		{
			PlayerPrefs.SetInt("SelectGood", goodsIndex);
			for(int i=0; i<coinbags.Length; ++i)
			{
				coinbags[i].setState(false);
			}
		}
		else
			PlayerPrefs.SetInt("SelectGood", -1);
	}
	
	public void setState(bool state)
	{
		isSelected = state;
		GetComponent<UICheckbox>().Set(state);
	}
}
