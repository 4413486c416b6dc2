using UnityEngine;

public class ExitBank : MonoBehaviour {
	
	public selectGoods selectgoods;
	ArchiveManager archiveManager;
	public TextMesh goldNumLabel01;
	public TextMesh goldNumLabel02;
	public SelectCoinBag[] coinbags=new SelectCoinBag[3];
	// Use this for initialization
	void Start () {
		this.gameObject.SetActiveRecursively( false);	
	}
	
	/// <summary>
	/// Loads the archive chosen in PlayerPrefs, fills both gold labels, clears all three coin bags
	/// and sets SelectGood to -1.
	/// </summary>
	public void enterBank(){
		int index = PlayerPrefs.GetInt("SelectedArchive");
		archiveManager = GetComponent<ArchiveManager>();
		archiveManager.setIndex( index);
		string num = archiveManager.GetXMLData(5);
		goldNumLabel01.text = num;
		goldNumLabel02.text = num;
		for( int i=0;i<3;i++){
			
			coinbags[i].setState( false);
		}
		// Overwrites label 01 with the live gold count, so only label 02 keeps the archive's
		// stored value.
		goldNumLabel01.text = ArchiveManager.getGoldNum().ToString();
		PlayerPrefs.SetInt("SelectGood", -1);
	}
	void exitBank(){
		for( int i=0;i<3;i++){
			
			coinbags[i].setState( false);
		}
		goldNumLabel02.text = goldNumLabel01.text ;
		// Stores the current good's index plus 4, so good 0 is saved as 4.
		PlayerPrefs.SetInt("SelectGood", selectgoods.getCurGood()+4);
	}
}
