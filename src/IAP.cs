/*
 * Handles a shop button and applies bought items to the selected save archive. OnClick binds the
 * ArchiveManager on this object to the PlayerPrefs SelectedArchive, then reads SelectGood. Goods
 * 1–3 and 6–7 go to the native iOS store through CanPurchase and BuyPro. Goods 4 and 5 are paid
 * for with 30 or 300 gold and granted at once by calling buyCallBack with the goods number minus
 * one. buyCallBack adds the item amount to its archive field, mirrors it into labels and
 * ArchiveManager's static counters, and shows a success tip; it uses the archiveManager field set
 * in OnClick, so OnClick must run first.
 */
using UnityEngine;
using System.Runtime.InteropServices;  

public class IAP : MonoBehaviour 
{
	public string[] succesTipsEN;
	public string[] succesTipsCH;
	public string failTipsEN;
	public string failTipsCH;
	public GameObject m_gTipsLayer;
	public TextMesh tipsLabel;
	private int curLauguage;

	private ArchiveManager archiveManager;
	
	public TextMesh goodsNumLabel;
	public TextMesh goldNumLabel;
	public TextMesh balloonNumLabel;
	public TextMesh bloodNumLabel;
	public TextMesh keyNumLabel;
	public TextMesh owlNumLabel;
	
	public AudioClip audioClipTips;
	
	[DllImport ("__Internal")]  
	private static extern bool CanPurchase();
	
	[DllImport ("__Internal")]  
	private static extern void BuyPro(int index);
	
	void Start ()
	{
		// Turning every child off and then only the root back on keeps the tips layer present with
		// its contents hidden until a result is shown.
		m_gTipsLayer.SetActiveRecursively(false);
		m_gTipsLayer.active = true;
		// Stored language 0 selects the EN tip strings; any other value selects CH.
		if(PlayerPrefs.GetInt("Lauguage") == 0)
		{
			curLauguage = 0;
		}
		else
		{
			curLauguage = 1;
		}	
	}
	
	void OnClick()
	{
		int SelectedArchive = PlayerPrefs.GetInt("SelectedArchive"); 
		archiveManager = this.GetComponent<ArchiveManager>();
		archiveManager.setIndex(SelectedArchive);
		
		int selectGood = PlayerPrefs.GetInt("SelectGood");
		Debug.Log("selectGood:"+selectGood);
		
		// && binds tighter than ||, so this means goods 1 to 3 or goods 6 to 7; e.g. goods 5 falls
		// through to the gold branches below.
		if(selectGood > 0 && selectGood <= 3 || selectGood >= 6 && selectGood <= 7)
		{	
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{ 
				if(CanPurchase())  
				{
					Debug.Log("can buy.");
					// The goods number reaches the native store unchanged, while the gold branches
					// pass it minus one.
					BuyPro(selectGood);
				}  
				else  
				{
					Debug.Log("you need open in app purchase.");
				}
			}
			else
			{
				Debug.Log("not a ios."); 
			}
		}
		else if(selectGood == 4) 
		{
			// HP costs 30 gold; goods 4 maps to buyCallBack case 3 after the decrement.
			if(ArchiveManager.getGoldNum() >= 30)
			{
				selectGood--;
                buyCallBack( selectGood.ToString());
				// Gold is deducted after the grant and saved to archive field 5; e.g. 45 gold
				// buying goods 4 leaves 15.
				ArchiveManager.setGoldNum(ArchiveManager.getGoldNum() - 30);
				archiveManager.SetXmlData(5,ArchiveManager.getGoldNum().ToString());
				
				goldNumLabel.text = ArchiveManager.getGoldNum().ToString(); 
			}
			else 
			{
				NGUITools.PlaySound(audioClipTips);
				tipsLabel.text = curLauguage == 0 ? failTipsEN : failTipsCH;
				m_gTipsLayer.SetActiveRecursively(true);
			}
		}
		else if(selectGood == 5)
		{
			if(ArchiveManager.getGoldNum() >= 300)
			{
				// Goods 5 becomes id 4, the key case in buyCallBack.
				selectGood--;
                buyCallBack( selectGood.ToString());
				ArchiveManager.setGoldNum(ArchiveManager.getGoldNum() - 300);
				archiveManager.SetXmlData(5,ArchiveManager.getGoldNum().ToString());
				
				goldNumLabel.text = ArchiveManager.getGoldNum().ToString();
			}
			else 
			{
				NGUITools.PlaySound(audioClipTips);
				tipsLabel.text = curLauguage == 0 ? failTipsEN : failTipsCH;
				m_gTipsLayer.SetActiveRecursively(true);
			}
		}
	}
	/// <summary>
	/// id must be integer text, or int.Parse throws; the tip sound plays for any id, and ids
	/// outside 0 to 6 change nothing else. Tips 0 to 3 are used, so each success tip array needs at
	/// least four entries.
	/// </summary>
	void buyCallBack(string id)
	{ 
		Debug.Log("BUY CALL BACK");  
		int selectGood = int.Parse(id);
		NGUITools.PlaySound(audioClipTips);
        switch(selectGood)
        {
        case 0:
          Debug.Log("buy a coinbag01");
          // Coin bags add 50, 120 or 300 to archive field 5, e.g. 80 saved gold becomes 130; the
          // gold label is raised from its own text, so it must hold a plain integer.
          int cLogo1 = 50 + int.Parse(archiveManager.GetXMLData(5));
          archiveManager.SetXmlData(5,cLogo1.ToString());
          goodsNumLabel.text = cLogo1.ToString(); 
          if(goldNumLabel)
          {
         	 goldNumLabel.text = (int.Parse(goldNumLabel.text) + 50).ToString();
          }
          ArchiveManager.setGoldNum(cLogo1);
			
          if(curLauguage == 0)
			 {
				tipsLabel.text = succesTipsEN[0];
			 }
			 else
			 {
				tipsLabel.text = succesTipsCH[0];
			 }
			 m_gTipsLayer.SetActiveRecursively(true);
          break;
        case 1:
          Debug.Log("buy a coinbag02"); 
          int cLogo2 = 120 + int.Parse(archiveManager.GetXMLData(5));
          archiveManager.SetXmlData(5,cLogo2.ToString());
		  goodsNumLabel.text = cLogo2.ToString();
          if(goldNumLabel)
          {
         	 goldNumLabel.text = (int.Parse(goldNumLabel.text) + 120).ToString();
          }
          ArchiveManager.setGoldNum(cLogo2);
			
		  if(curLauguage == 0)
		  {
			tipsLabel.text = succesTipsEN[1];
	  	  }
	  	  else
	  	  {
			tipsLabel.text = succesTipsCH[1];
	  	  }
	  	  m_gTipsLayer.SetActiveRecursively(true);
          break;
        case 2:
          Debug.Log("buy a coinbag03"); 
          int cLogo3 = 300 + int.Parse(archiveManager.GetXMLData(5));
          archiveManager.SetXmlData(5,cLogo3.ToString());
		  goodsNumLabel.text = cLogo3.ToString();
          if(goldNumLabel)
          {
         	 goldNumLabel.text = (int.Parse(goldNumLabel.text) + 300).ToString();
          }
          ArchiveManager.setGoldNum(cLogo3);
			
		  if(curLauguage == 0)
		  {
				tipsLabel.text = succesTipsEN[2];
		  }
		  else
		  {
				tipsLabel.text = succesTipsCH[2];
		  }
		  m_gTipsLayer.SetActiveRecursively(true);
          break;
        case 3:
          Debug.Log("buy a Blood");
          // Adds one to field 8 and shows it with an x prefix, e.g. x3.
          int Blood = 1 + int.Parse(archiveManager.GetXMLData(8));
          archiveManager.SetXmlData(8,Blood.ToString());
		  goodsNumLabel.text = Blood.ToString();
          if(bloodNumLabel)
          {
         	 bloodNumLabel.text = "x" + goodsNumLabel.text;
          }
          ArchiveManager.setBloodNum(Blood);
			
		  if(curLauguage == 0)
		  {
				tipsLabel.text = succesTipsEN[0];
		  }
		  else
		  {
				tipsLabel.text = succesTipsCH[0];
		  }
		  m_gTipsLayer.SetActiveRecursively(true);
          break;
          
        case 4:
			Debug.Log("buy a key");
			// The new key count comes from goodsNumLabel's current text rather than the archive,
			// so that label must already show the key count; e.g. 2 becomes 3, saved to field 9.
			string key = (int.Parse(goodsNumLabel.text) + 1).ToString();
			archiveManager.SetXmlData(9,key);
			goodsNumLabel.text = key;
          
			if(keyNumLabel)
          	{
         	 	keyNumLabel.text = "x" + key;
          	}
          	ArchiveManager.setKeyNum(int.Parse(key));
			
			if(curLauguage == 0)
		  	{
					tipsLabel.text = succesTipsEN[1];
			}
		  	else
		  	{
				tipsLabel.text = succesTipsCH[1];
		  	}
		  	m_gTipsLayer.SetActiveRecursively(true);
        	break;
          
        case 5:
          Debug.Log("buy a Owl"); 
          // Owls come in twos: field 10 at 1 becomes 3.
          int Owl = 2 + int.Parse(archiveManager.GetXMLData(10));
          archiveManager.SetXmlData(10,Owl.ToString());
		  goodsNumLabel.text = Owl.ToString();
          if(owlNumLabel)
          {
         	 owlNumLabel.text = "x" + goodsNumLabel.text;
          }
          ArchiveManager.setOwlNum(Owl);
			
			if(curLauguage == 0)
		  {
					tipsLabel.text = succesTipsEN[2];
			}
		  else
		  {
					tipsLabel.text = succesTipsCH[2];
			}
			m_gTipsLayer.SetActiveRecursively(true);
        	break;
        case 6:
          Debug.Log("buy a balloon"); 
          // Adds three to field 11, and the balloon label is raised by three from its own text.
          int Cloud =	 3 + int.Parse(archiveManager.GetXMLData(11));
          archiveManager.SetXmlData(11,Cloud.ToString());
		  goodsNumLabel.text = Cloud.ToString();
          if(balloonNumLabel)
          {
         	 balloonNumLabel.text = (int.Parse(balloonNumLabel.text) + 3).ToString();
          }
			if(curLauguage == 0)
		  {
					tipsLabel.text = succesTipsEN[3];
			}
		  else
		  {
					tipsLabel.text = succesTipsCH[3];
			}
			m_gTipsLayer.SetActiveRecursively(true);
          break;
        default:
          break;
        }  
	}
  
}
