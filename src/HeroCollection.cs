/*
 * Reacts to the hero's trigger contacts by tag. Puzzle pieces, candy, gold and balloons go to the
 * GameUI on the GameGUI object, and life goes through GameCollection. A static flag records
 * whether collection is temporary.
 */
using UnityEngine;

/// <summary>
/// 英雄收集物品触发器类.
/// 收集/捡拾场景内道具物品的实现，本例为碰撞检测，也可使用射线
/// 道具物品统一计入背包，计数/详情/效果根据物品类型需要，定义新的类
/// </summary>
[AddComponentMenu("MELBEVIA/Collection/HeroCollection")]
public class HeroCollection : MonoBehaviour
{
	//GUI
	private GameUI m_gameUI;

	//临时收集
	[System.NonSerialized]
		public static	bool m_bTempCollect = false;

	//初始化组件
	void Start ()
	{
        
        
        
		if (GameObject.Find ("GameGUI")) {
			m_gameUI = GameObject.Find ("GameGUI").GetComponent<GameUI> ();
		}
	}

	/// <summary>
	/// Turning the flag off first moves pending temporary goods into the global store; turning it
	/// on only sets the flag.
	/// </summary>
	public static void SetTempCollect (
	                                      bool _bFlag)
	{
		if (_bFlag) {
            
		} else { //取消临时收集，将未添加的数据添加至全局
			GameCollection.TempGoodsToGlobal ();
		}
		m_bTempCollect = _bFlag;
	}

	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name="_collider">_collider.</param>
	private void OnTriggerEnter (
		                            Collider _collider)
	{
		//本例碰撞标签检测，可以使用不同方法.使用射线检测更高效、有效，根据实际收集物品形状和设计
		if (_collider.CompareTag ("Puzzle")) //捡到拼图碎片

		{
			if (m_gameUI) { //在UI上显示图片

				// Reads the index that BrokenStone_new.NewPorps copies onto the props it spawns.
				m_gameUI.addPuzzle (_collider.transform.GetComponent<PuzzleIndex> ().index);
			}

			
		} 
		else if (_collider.CompareTag ("Candy")) {//捡到糖果
			if (m_gameUI) {//在Icon上增加糖果数量

				m_gameUI.addBanana ();	
			}
		} else if (_collider.CompareTag ("Gold")) {//捡到金币
			if (m_gameUI) {//在IUcon上增加金币数量
				m_gameUI.addGold ();
			}
		} else if (_collider.CompareTag ("Life")) {//捡到血包
            
			if (m_gameUI) {//在ICon上显示新配额的血条
                
				// Passes 1 while the life count is below 3 and 0 otherwise. The branch is skipped
				// when no GameUI was found.
				GameCollection.BloodAdd (GameCollection.GetLifeCount () < 3 ? 1 : 0);
			}
            
		} else if (_collider.CompareTag ("Balloon")) {//捡到气球
			if (m_gameUI) {//在Icon上添加气球个数

				m_gameUI.addBallon ();
			}
		}
	
	}

}
