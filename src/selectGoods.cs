/*
 * Runs a shop carousel of four goods: health, key, owl and balloon. A left or right swipe moves
 * curIconIndex by one, slides the two affected icons by the spacing between them, and refreshes
 * the name, description, price, price atlas and tips layer. The swipe also stores curIconIndex+4
 * under SelectGood. isDraging blocks further swipes until stopDrag runs. InitGoods points
 * ArchiveManager at the selected archive, writes the current counts into its XML slots, and shows
 * the count for the current good.
 */
using UnityEngine;

public class selectGoods : MonoBehaviour {

	public GameObject shopLayer;
	
	/// <summary>
	/// Both icon arrays are indexed 0 to 3 in the same order as the name, info and price arrays; in
	/// m_gSmallIcon only the current index is active.
	/// </summary>
	public GameObject[] m_gGoodsIcons = new GameObject[4];
	public GameObject[] m_gSmallIcon = new GameObject[4];
    
	public TextMesh goodsName;
	public TextMesh goodInfo;
	public TextMesh priceText;
	public UISprite m_priceSprite;
	
	/// <summary>
	/// Prices are display strings; goods 2 and 3 use priceAtlas[0] and the others use
	/// priceAtlas[1].
	/// </summary>
	private string[] GoodsPrices = {"30","300", "0.99", "0.99"};
	
	private string[] GoodsNamesEN = {"HP","Key", "Owl", "Super Balloon" };
	public string[] GoodsNamesCH = {"生命补充器","钥匙", "交通工具", "超级气球"};
	
	private string[] GoodsInfosEN = {"To replenish one" + System.Environment.NewLine + "heart."
		,"This key opens a" + System.Environment.NewLine + "level in order."
		,"The owl helps you" + System.Environment.NewLine + "find puzzle pieces." ,"Grants one extra" + System.Environment.NewLine + "life."};
	public string[] GoodsInfosCH = {"恢复一格生命值。","可打开一个关卡。"
		,"猫头鹰会帮助你找谜题碎片", "生命+1"};
	
	private string[] goodsKeys = {"BloodPropNum","KeyNum" ,"BirdNum", "BallonPropNum"};
	
	/// <summary>
	/// Current carousel position, kept within 0 to 3 by OnDrag.
	/// </summary>
	private int curIconIndex = 0;
	/// <summary>
	/// Offset between the two icons moved by the latest swipe.
	/// </summary>
	private Vector3 distance;
	private float moveTime = 0.3f;
	/// <summary>
	/// True from a swipe until stopDrag, so one gesture moves only one step.
	/// </summary>
	private bool isDraging = false;
	
	private ArchiveManager archiveManager;
	public TextMesh goodsNumLabel;
	public TextMesh goldNumLabel;
	
	public UIAtlas[] priceAtlas = new UIAtlas[2];
	
	public GameObject tipsLayer;
	
	/// <summary>
	/// Starts at good 0: only small icon 0 stays visible, price atlas 1 and the tips layer are
	/// shown, and SelectGood is 4, which is index 0 plus 4.
	/// </summary>
	void Start () {
		shopLayer.SetActiveRecursively(false);
		for(int i=1; i<4; ++i)
		{
			m_gSmallIcon[i].active = false;
		}
		
		m_priceSprite.atlas = priceAtlas[1];
		tipsLayer.SetActiveRecursively(true);
        PlayerPrefs.SetInt("SelectGood", 4);
	}
	
	
	void InitGoods()
	{
		// ArchiveManager on this object is pointed at the slot saved under SelectedArchive before
		// any data is written.
		int archiveIndex = PlayerPrefs.GetInt("SelectedArchive");
		archiveManager = GetComponent<ArchiveManager>();
		archiveManager.setIndex(archiveIndex);
		
		//名称极其描述
		if(PlayerPrefs.GetInt("Lauguage") == 0)
		{
			goodsName.text = GoodsNamesEN[0];
			goodInfo.text = GoodsInfosEN[0];
		}
		else
		{
			goodsName.text = GoodsNamesCH[0];
			goodInfo.text = GoodsInfosCH[0];
		}
		
		//隐藏其他图片
		for(int i=0; i<4; ++i)
		{
			if(curIconIndex != i)
			{
				m_gSmallIcon[i].active = false;
			}
		}
		
		//显示道具数量
		//血瓶
		archiveManager.SetXmlData(8, ArchiveManager.getBloodNum().ToString());
		archiveManager.SetXmlData(10, ArchiveManager.getOwlNum().ToString());
		//金钱
		archiveManager.SetXmlData(5, ArchiveManager.getGoldNum().ToString());
		
		archiveManager.SetXmlData(9, ArchiveManager.getKeyNum().ToString());
		
		
		// Goods 0 to 2 read the static ArchiveManager getters, and good 3 reads XML slot 11; goods
		// 2 and 3 also hide the tips layer.
		if(curIconIndex == 0)
			goodsNumLabel.text = ArchiveManager.getBloodNum().ToString();
		else if(curIconIndex == 1)
			goodsNumLabel.text = ArchiveManager.getKeyNum().ToString();
		else if(curIconIndex == 2)
		{
			tipsLayer.SetActiveRecursively(false);
			goodsNumLabel.text = ArchiveManager.getOwlNum().ToString();
		}
		else if(curIconIndex == 3)
		{
			tipsLayer.SetActiveRecursively(false);
			goodsNumLabel.text = archiveManager.GetXMLData(11);
		}
		goldNumLabel.text = ArchiveManager.getGoldNum().ToString();
	}

	public int getCurGood() {
		return curIconIndex;
	}

	/// <summary>
	/// A negative x offset advances to the next good and a positive one goes back. At either end
	/// the index is clamped and nothing moves, so isDraging stays false.
	/// </summary>
	void OnDrag(Vector2 offset)
	{
		if(isDraging)
			return;
		if(offset.x < 0)
		{
			Debug.Log("LEFT");
			if(curIconIndex >= 3)
			{
				curIconIndex = 3;
			}
			else
			{
				curIconIndex ++;
				isDraging = true;
				// Goods 2 and 3 show priceAtlas[0] and hide the tips layer; goods 0 and 1 show
				// priceAtlas[1] and the tips layer.
				if(curIconIndex == 2 || curIconIndex == 3)
				{
					m_priceSprite.atlas = priceAtlas[0];
					tipsLayer.SetActiveRecursively(false);
				}
				else
				{
					m_priceSprite.atlas = priceAtlas[1];
					tipsLayer.SetActiveRecursively(true);
				}
				
				if(PlayerPrefs.GetInt("Lauguage") == 0)
				{
					goodsName.text = GoodsNamesEN[curIconIndex];
					goodInfo.text = GoodsInfosEN[curIconIndex];
				}
				else
				{
					goodsName.text = GoodsNamesCH[curIconIndex];
					goodInfo.text = GoodsInfosCH[curIconIndex];
				}
				priceText.text = GoodsPrices[curIconIndex];
				m_gSmallIcon[curIconIndex].active = true;
				m_gSmallIcon[curIconIndex-1].active = false;
				// For example, with icons at x 0 and x 200, distance is 200 and both icons shift
				// 200 left, so the new icon lands where the old one stood.
				distance = m_gGoodsIcons[curIconIndex].transform.position - m_gGoodsIcons[curIconIndex-1].transform.position;
				iTween.MoveTo(m_gGoodsIcons[curIconIndex],
				              iTween.Hash("position",m_gGoodsIcons[curIconIndex].transform.position - distance,
				                         "time",moveTime,
				                         "easetype",iTween.EaseType.linear));
				
				iTween.MoveTo(m_gGoodsIcons[curIconIndex-1],
				              iTween.Hash("position",m_gGoodsIcons[curIconIndex-1].transform.position - distance,
				                         "time",moveTime,
				                         "easetype",iTween.EaseType.linear));
				
				// SelectGood stores the index offset by 4, matching the 4 set in Start for good 0;
				// the count comes from XML slot index+8.
				PlayerPrefs.SetInt("SelectGood", curIconIndex+4);
				goodsNumLabel.text = archiveManager.GetXMLData(curIconIndex+8);
			}
			
		}
		else if(offset.x > 0)
		{
			Debug.Log("RIGHT");
			if(curIconIndex <= 0)
			{
				curIconIndex = 0;
			}
			else
			{
				curIconIndex --;
				isDraging = true;
				if(curIconIndex == 2 || curIconIndex == 3)
				{
					m_priceSprite.atlas = priceAtlas[0];
					tipsLayer.SetActiveRecursively(false);
				}
				else
				{
					m_priceSprite.atlas = priceAtlas[1];
					tipsLayer.SetActiveRecursively(true);
				}
				if(PlayerPrefs.GetInt("Lauguage") == 0)
				{
					goodsName.text = GoodsNamesEN[curIconIndex];
					goodInfo.text = GoodsInfosEN[curIconIndex];
				}
				else
				{
					goodsName.text = GoodsNamesCH[curIconIndex];
					goodInfo.text = GoodsInfosCH[curIconIndex];
				}
				priceText.text = GoodsPrices[curIconIndex];
				m_gSmallIcon[curIconIndex].active = true;
				m_gSmallIcon[curIconIndex+1].active = false;
				// This mirrors the left swipe: both icons move by +distance, so the previous icon
				// lands where the current one was.
				distance = m_gGoodsIcons[curIconIndex+1].transform.position - m_gGoodsIcons[curIconIndex].transform.position;
				iTween.MoveTo(m_gGoodsIcons[curIconIndex],
				              iTween.Hash("position",m_gGoodsIcons[curIconIndex].transform.position + distance,
				                         "time",moveTime,
				                         "easetype",iTween.EaseType.linear));
				
				iTween.MoveTo(m_gGoodsIcons[curIconIndex+1],
				              iTween.Hash("position",m_gGoodsIcons[curIconIndex+1].transform.position + distance,
				                         "time",moveTime,
				                         "easetype",iTween.EaseType.linear));
				PlayerPrefs.SetInt("SelectGood", curIconIndex+4);
				goodsNumLabel.text = archiveManager.GetXMLData(curIconIndex+8);
			}
		}
		// Cancelling first keeps only one stopDrag pending, so swipes unlock 0.4 s (moveTime+0.1)
		// after the last step.
		if(isDraging)
		{
			CancelInvoke("stopDrag");
			Invoke("stopDrag", moveTime+0.1f);
		}
	}
	
	/// <summary>
	/// Hides the icon just before the current index, so curIconIndex must be at least 1; hideIcon2
	/// hides the one after and needs an index of at most 2.
	/// </summary>
	void hideIcon1()
	{
		m_gGoodsIcons[curIconIndex-1].active = false;
	}
	void hideIcon2()
	{
		m_gGoodsIcons[curIconIndex+1].active = false;
	}
	void stopDrag()
	{
		isDraging = false;
	}
}
