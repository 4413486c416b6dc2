/*
 * Runs a three-reel slot machine. When the Player enters the trigger before start, it is scaled to
 * zero, sent GetControl with this transform, the camera is retargeted here and every reel starts
 * spinning. Each touch or T key release pulls the current reel; once that reel reports a non-zero
 * number it is stored through MagicNum and the next reel becomes current. After all three,
 * CalculateResult turns the numbers into a prize and loads the mission-complete scene three
 * seconds later.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class PlayEndMachine : MonoBehaviour {
	public GameObject[] m_objRoller;
	private PlayEndMachineRoll[] m_Rollers;
	private MagicNum[] m_iNums;
	
	private int m_iNumComeOut = 0;
	[System.NonSerialized] public bool m_bIsStart = false;
	[System.NonSerialized] public bool m_bIsPlayOver = false;
	
	CameraScrolling m_camera;
	
	private enum eRollCup
	{
		e_RollGoods_NULL = -1,
		e_RollCup_Brass = 0,
		e_RollCup_Silver,
		e_RollCup_Gold,
	}
	
	private enum eRollGoods
	{
		e_RollGoods_NULL = 0,
		e_RollGoods_Gold ,
		e_RollGoods_Candy ,
		e_RollGoods_Bamboo,
	}
	
	/// <summary>
	/// Prize amounts: the row is the first reel's number and the column the cup from the third reel
	/// (brass, silver, gold); reel 4 with a gold cup gives 8.
	/// </summary>
	private int[,] m_arrayPrice = new int[7, 3]{
		{0,0,0},
		{1,2,3},
		{2,3,4},
		{3,4,6},
		{4,6,8},
		{5,7,10},
		{6,9,12}
		};
	
	/// <summary>
	/// Maps the second reel's number to the prize kind; 3 gives Bamboo, for which CalculateResult
	/// awards nothing.
	/// </summary>
	private int[] m_arrayGoods = new int[7]{
		(int)eRollGoods.e_RollGoods_NULL,
		(int)eRollGoods.e_RollGoods_Gold,
		(int)eRollGoods.e_RollGoods_Candy,
		(int)eRollGoods.e_RollGoods_Bamboo,
		(int)eRollGoods.e_RollGoods_Candy,
		(int)eRollGoods.e_RollGoods_Gold,
		(int)eRollGoods.e_RollGoods_Candy,
		};
	
	/// <summary>
	/// Maps the third reel's number to a cup column of m_arrayPrice; 3 gives Gold, column 2.
	/// </summary>
	private int[] m_arrayCup = new int[7]{
		(int)eRollCup.e_RollGoods_NULL,
		(int)eRollCup.e_RollCup_Brass,
		(int)eRollCup.e_RollCup_Silver,
		(int)eRollCup.e_RollCup_Gold,
		(int)eRollCup.e_RollCup_Brass,
		(int)eRollCup.e_RollCup_Silver,
		(int)eRollCup.e_RollCup_Brass,
		};
	
	// Use this for initialization
	void Start () {
		// CalculateResult reads indices 0 to 2, so any other reel count stops setup here.
		if( m_objRoller.Length != 3 ){
			Debug.LogError("End Machine's Roller Not Setup Right!");
			return;
		}
		
		BoxCollider l_boxColl = GetComponent<BoxCollider>();
		l_boxColl.isTrigger = true;
		m_Rollers = new PlayEndMachineRoll[m_objRoller.Length];
		m_iNums = new MagicNum[m_objRoller.Length];
		for( int i=0; i<m_objRoller.Length; ++i ){
			m_Rollers[i] = m_objRoller[i].GetComponent<PlayEndMachineRoll>();
			m_iNums[i] = new MagicNum(0);
		}
		
		m_camera = GameObject.FindObjectOfType(typeof(CameraScrolling)) as CameraScrolling;
	}
	
	// Update is called once per frame
	void Update () {
		
		if( m_bIsPlayOver ){
			return;
		}
		if( !m_bIsStart ){
			return;
		}
		
		// Only the current reel is pulled, and PullDown ignores repeats, so a touch held over
		// several frames pulls once.
		if( 0 < Input.touchCount || Input.GetKeyUp(KeyCode.T) ){
			if( m_iNumComeOut < m_Rollers.Length ){
				m_Rollers[m_iNumComeOut].PullDown();
			}
		}
		// A reel's m_iNum stays 0 until it has fully stopped, so this waits frame by frame before
		// moving on.
		if( m_iNumComeOut < m_Rollers.Length ){
			if( m_Rollers[m_iNumComeOut].m_iNum != 0 ){
				m_iNums[m_iNumComeOut].Encrypt(m_Rollers[m_iNumComeOut].m_iNum);
				m_iNumComeOut ++;
			}
		}else{
			m_bIsPlayOver = true;
			CalculateResult();
		}
	}
	
	private void StartGame()
	{
		for( int i=0; i<m_Rollers.Length; ++i ){
			m_Rollers[i].StartRoll();
		}
		m_bIsStart = true;
	}
	
	private void CalculateResult()
	{
		// For reels 4, 2, 3: the third gives a Gold cup, the second Candy, and candy grows by
		// m_arrayPrice[4, 2] = 8.
		eRollCup l_eRollCup = (eRollCup)m_arrayCup[m_iNums[2].Decrypt()];
		eRollGoods l_eGoods = (eRollGoods)m_arrayGoods[m_iNums[1].Decrypt()];
		
		switch( l_eGoods ){
		case eRollGoods.e_RollGoods_Candy:
			GameCollection.CandyAdd(
				m_arrayPrice[m_iNums[0].Decrypt(), (int)l_eRollCup]);
			break;
		case eRollGoods.e_RollGoods_Gold:
			GameCollection.GoldAdd(
				m_arrayPrice[m_iNums[0].Decrypt(), (int)l_eRollCup]);
			break;
		case eRollGoods.e_RollGoods_Bamboo:
			break;
		}
		Invoke("GotoMissionComplete", 3f);
	}
	
	void GotoMissionComplete()
	{
		// The scene name is MIssionComplete_ followed by the current mission number, spelled
		// exactly so.
		string l_strMCnFormat = "MIssionComplete_" + GameCollection.s_iMissionBigNow;
		Application.LoadLevel(l_strMCnFormat);
	}
	
	public bool IsPlayOver()
	{
		return m_bIsPlayOver;
	}
	
	void OnTriggerEnter(Collider _collider)
	{
		Debug.Log("OnTriggerExit" + _collider.gameObject.name );
		if( _collider.gameObject.CompareTag("Player") ){
			if( !m_bIsStart ){
				_collider.transform.localScale = Vector3.zero;
				_collider.SendMessage("GetControl", transform, SendMessageOptions.DontRequireReceiver);
				m_camera.SetTarget( transform );
				CameraScrolling.SetCameraOffset(new Vector3(0f, 20f, 25f));
				StartGame();

			}
		}
	}
}
