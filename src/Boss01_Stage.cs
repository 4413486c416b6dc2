/*
 * Runs a boss fight against five riders, each paired with a mine car laid out in a row behind a
 * head car. In the first phase (m_iGlobalStage 0) it drops hearts as rider 0 travels and steps
 * m_iNowStage on each speed-up, and after three steps it schedules the running phase. In the
 * running phase, Invoke chains send riders out of their cars at random, and kills move m_iNowStage
 * through 0, 2, 4 and 5. A stage that runs out of time detaches cars one by one from index 0, and
 * the next kill quota reconnects them. FixMineCarPos runs every frame and holds each car above
 * m_iConnectMineCar in its row slot, so the indices decide which cars move freely.
 */
using UnityEngine;
using System.Collections;

public class Boss01_Stage : MonoBehaviour 
{
	//Flow Term
	public GameObject m_gMineCarHead;
	/// <summary>
	/// Start reads an Enemy_Molelittle from each entry, so every entry must be assigned and carry
	/// that component, and the length must not exceed the five slots of m_molelittle.
	/// </summary>
	public GameObject[] m_gMolelittle = new GameObject[5];
	public GameObject m_gSpeedUpPre;
	public GameObject m_gHeartPre;
	/// <summary>
	/// In the first phase it counts speed-ups from 0 up to 3; in the running phase it takes only 0,
	/// 2, 4 and 5, because KillEnemyAddOne skips the odd values.
	/// </summary>
	public int m_iNowStage = 0;
	public int m_iGlobalStage = 0; // 0: Start  1: Running

	//Global Stage Term
	int m_iKillEnemy = 0;
	public float m_fSpeedUpPropsPosY = 35.0f;
	public float m_fMineCarDistance = 15.0f;
	public float m_fTimeOutMineCarDestroyInterval = 3.0f;
	/// <summary>
	/// Distance rider 0 must cover from m_fStartNextHeartPosX before the next heart, redrawn each
	/// time as 400 plus up to 200, so between 400 and 600 with the defaults.
	/// </summary>
	private float m_fNewHeartDis = 0.0f;
	private float m_fNewHeartDisBaise = 400.0f;
	private float m_fNewHeartDisRandomRange = 200.0f;
	private float m_fStartNextHeartPosX = 0.0f;
	/// <summary>
	/// Serves both as how far behind rider 0 new props spawn and as the minimum spacing between a
	/// new prop and existing ones.
	/// </summary>
	private float m_fScreenWidth = 100.0f;
	private Transform m_tSpeedUpProps;
	private Transform m_tHearts;
	public float m_fDestroyNewPropsTiime = 4.0f;

	//Stage Term
	public float m_fUseTime = 0.0f;
	/// <summary>
	/// Only its length is read: PlayerSpeedUp ends the first phase when m_iNowStage reaches it,
	/// which is after three speed-ups with three entries.
	/// </summary>
	public float[] m_fNextStageTime = new float[3]{ 10.0f, 12.0f, 15.0f };
	public float[] m_fMolelittleGetOutStandbyTime= new float[3]{ 3.0f, 3.0f, 2.0f };
	/// <summary>
	/// Index 0, 1, 2 serve running stages 0, 2, 4 together with m_iKillEnemyNumAtStage: stage 0
	/// must reach 8 kills within 60 seconds, or its mine cars begin detaching.
	/// </summary>
	public float[] m_fKillEnemyTime = new float[3]{ 60.0f, 45.0f, 30.0f };
	public int[] m_iKillEnemyNumAtStage = new int[3] { 8, 6, 4 };

	//Destroy MineCar Term
	private Enemy_Molelittle[] m_molelittle = new Enemy_Molelittle[5];
	/// <summary>
	/// Car most recently picked for detaching; -1 means none, otherwise cars 0 through this index
	/// are the detached ones.
	/// </summary>
	private int m_iDestroyMineCarIndex = -1;
	/// <summary>
	/// Set equal to the detached index once that car is actually destroyed; FixMineCarPos stops
	/// holding cars at or below it.
	/// </summary>
	private int m_iConnectMineCar = -1;
	private float m_fDisconnectMineCarDis = 200.0f;
	/// <summary>
	/// Gap between the head car and the nearest row slot, which belongs to the last car.
	/// </summary>
	private float m_fMainCarOffset = 13.5f;
	private bool m_bConnecting = false;
	private bool m_bHadBeginDestroyMineCar = false;


	// Use this for initialization
	void Start () 
	{
		for(int i = 0; i < m_gMolelittle.Length; i++)
		{
			m_molelittle[i] = m_gMolelittle[i].transform.GetComponent<Enemy_Molelittle>();
			m_molelittle[i].SetIndex(i);
		}

		// SetMineCarPos reads m_molelittle, so it has to run after the loop above fills it.
		SetMineCarPos();
		m_fNewHeartDis = m_fNewHeartDisBaise + Random.Range( 0.0f, m_fNewHeartDisRandomRange );
		m_fStartNextHeartPosX = m_gMolelittle[0].transform.position.x;
		// Both children must exist, since the prop methods read their childCount without a null
		// check.
		m_tSpeedUpProps = transform.FindChild( "SpeedUpProps" );
		m_tHearts = transform.FindChild( "Hearts" );
	}

	/// <summary>
	/// Puts car i at (count - i) * m_fMineCarDistance + m_fMainCarOffset from the head's x, keeping
	/// y and z; with defaults car 4 sits 28.5 from the head and car 0 sits 88.5.
	/// </summary>
	void SetMineCarPos()
	{
		Vector3 oldPos = Vector3.zero;

		for( int i = 0; i < m_gMolelittle.Length; i++ )
		{

			oldPos = m_molelittle[i].m_gMineCar.transform.position;
			oldPos.x = (m_gMolelittle.Length - i) * m_fMineCarDistance + m_gMineCarHead.transform.position.x + m_fMainCarOffset;
			m_molelittle[i].m_gMineCar.transform.position = oldPos;
		}
	}

	/// <summary>
	/// Uses the same layout as SetMineCarPos, but only for cars after m_iConnectMineCar: with -1
	/// all five are held, with 4 none are. Because Update calls it last every frame, a car left out
	/// here can be moved by ConnectMineCar, DoDestroyLastMineCar or its own component.
	/// </summary>
	void FixMineCarPos() //For Connecting
	{
		if ( m_iConnectMineCar < ( m_gMolelittle.Length - 1 ) )
		{
			Vector3 oldPos = Vector3.zero;

			for( int i = m_iConnectMineCar + 1; i < m_gMolelittle.Length; i++ )
			{
				oldPos = m_molelittle[i].m_gMineCar.transform.position;
				oldPos.x = (m_gMolelittle.Length - i) * m_fMineCarDistance + m_gMineCarHead.transform.position.x + m_fMainCarOffset;
				m_molelittle[i].m_gMineCar.transform.position = oldPos;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( Input.GetKeyDown( "k" ) )
		{
		}

		if ( m_iGlobalStage == 0 )
		{
			// The absolute value counts travel in either x direction.
			if( Mathf.Abs( m_fStartNextHeartPosX - m_gMolelittle[0].transform.position.x ) >= m_fNewHeartDis )
			{
				NewHeartProps();
			}
		}
		else if( m_iGlobalStage == 1 )
		{
			if( m_iNowStage == 0 || m_iNowStage == 2 || m_iNowStage == 4 )
			{
				m_fUseTime += Time.deltaTime;

				// A stage times out only once per start. m_bHadBeginDestroyMineCar stays set until
				// FinishConnectMineCar or GotoNextStage clears it, and the kill test skips a stage
				// that has already met its quota.
				if( m_iNowStage == 0 && m_fUseTime >= m_fKillEnemyTime[0] && m_iKillEnemy < m_iKillEnemyNumAtStage[0] && m_bHadBeginDestroyMineCar == false )
				{
					BeginDestroyMineCar();
				}
				else if( m_iNowStage == 2 && m_fUseTime >= m_fKillEnemyTime[1] && m_iKillEnemy < m_iKillEnemyNumAtStage[1] && m_bHadBeginDestroyMineCar == false )
				{
					BeginDestroyMineCar();
				}
				else if( m_iNowStage == 4 && m_fUseTime >= m_fKillEnemyTime[2] && m_iKillEnemy < m_iKillEnemyNumAtStage[2] && m_bHadBeginDestroyMineCar == false )
				{
					BeginDestroyMineCar();
				}
			}

			//Connect MineCar
			if ( m_bConnecting == true && m_iDestroyMineCarIndex >= 0 )
			{
				Vector3 oldPos = m_molelittle[m_iDestroyMineCarIndex].m_gMineCar.transform.position;

				// Reconnection ends when the returning car reaches its row gap: car 4 within 28.5
				// of the head with defaults, or any other car within m_fMineCarDistance of the car
				// after it.
				if ( m_iDestroyMineCarIndex == (m_gMolelittle.Length - 1) )
				{
					if( ( ( oldPos.x - m_gMineCarHead.transform.position.x ) <= (m_fMainCarOffset + m_fMineCarDistance) ) )
					{
						FinishConnectMineCar();
					}
				}
				else if ( ( oldPos.x - m_molelittle[m_iDestroyMineCarIndex+1].m_gMineCar.transform.position.x ) <= m_fMineCarDistance )
				{
					FinishConnectMineCar();
				}
			}
		}

		FixMineCarPos();
	}


	//Control Terms -------------------------------------------------------------------------
	void NewHeartProps()
	{
		// Spawns 35 above and 100 behind rider 0 in x and restarts the distance count from that
		// spawn x, so the next heart comes 400 to 600 units later; the distance is redrawn even
		// when no heart is made.
		bool bCanCreate = true;

		Vector3 initPos = m_gMolelittle[0].transform.position;
		initPos.y += m_fSpeedUpPropsPosY;
		initPos.x -= m_fScreenWidth;

		m_fNewHeartDis = m_fNewHeartDisBaise + Random.Range( 0.0f, m_fNewHeartDisRandomRange );
		m_fStartNextHeartPosX = initPos.x;

		// A speed-up prop within m_fScreenWidth of the spot cancels this heart rather than moving
		// it.
		if( m_tSpeedUpProps.childCount > 0 )
		{
			for( int i = 0; i < m_tSpeedUpProps.childCount; i++ )
			{
				if( Vector3.Distance( m_tSpeedUpProps.GetChild(i).position, initPos ) <= m_fScreenWidth )
				{
					bCanCreate = false;
					break;
				}
			}
		}

		if ( bCanCreate == true )
		{
			var props = Instantiate( m_gHeartPre, initPos, m_gHeartPre.transform.rotation ) as GameObject;
			props.transform.parent = m_tHearts;
			props.AddComponent<DestroyObjInvisible>();
		}
	}

	/// <summary>
	/// Uses the same spawn spot as hearts, but a nearby heart pushes the speed-up one further
	/// m_fScreenWidth back, and the new spot is not checked again.
	/// </summary>
	void NewSpeedUpProps()
	{
		Vector3 initPos = m_gMolelittle[0].transform.position;
		initPos.y += m_fSpeedUpPropsPosY;
		initPos.x -= m_fScreenWidth;

		if( m_tHearts.childCount > 0 )
		{
			for ( int i = 0; i < m_tHearts.childCount; i++ )
			{
				if ( Vector3.Distance( m_tHearts.GetChild(i).position, initPos ) <= m_fScreenWidth )
				{
					initPos.x -= m_fScreenWidth;
					break;
				}
			}
		}


		var props = Instantiate( m_gSpeedUpPre, initPos, m_gSpeedUpPre.transform.rotation ) as GameObject;
		props.transform.GetComponent<SpeedUp>().m_gReceiverMsg = this.gameObject;
		props.transform.parent = m_tSpeedUpProps;
	}

	/// <summary>
	/// Acts only in the first phase. Starting from 0 with three entries in m_fNextStageTime, the
	/// first two calls raise rider 0's attack type, and the third sets every rider to the get-out
	/// attack and schedules GotoSecondStage 3.5 seconds later.
	/// </summary>
	void PlayerSpeedUp()
	{
		if ( m_iGlobalStage == 0 )
		{
			m_iNowStage++;

			if ( m_iNowStage >= m_fNextStageTime.Length )
			{
				Invoke( "GotoSecondStage", 3.5f );
				for(int i = 0; i < m_molelittle.Length; i++)
				{
					m_molelittle[i].SetAttackTypeToGetOutMineCar();
				}
			}
			else
			{
				m_molelittle[0].AttackTypeUp();
			}
		}
	}
	

	//--------------------------------------Second Stage--------------------------------------
	public void GotoSecondStage()
	{
		m_iGlobalStage = 1; // Running
		m_iNowStage = 0;
		m_iKillEnemy = 0;

		m_fUseTime = 0.0f;

		// Cancelling first keeps a still-pending EnemyRandomGetOut from running as a second chain
		// beside the new one.
		CancelInvoke( "EnemyRandomGetOut" );
		Invoke( "EnemyRandomGetOut", 3.5f );
	}

	public void EnemyRandomGetOut()
	{
		// Only riders with m_bCanGetOut count: those already out are tallied and the rest become
		// candidates. At most one candidate leaves per call, and only while fewer than three are
		// out. The call repeats every 2 seconds until m_iNowStage reaches 5, which ends the chain.
		int getOutCount = 0; //Max 3 get out
		ArrayList randomList = new ArrayList();

		for ( int i = 0; i < m_gMolelittle.Length; i++ )
		{
			if ( m_molelittle[i].m_bCanGetOut == true )
			{
				if( m_molelittle[i].m_bIsOuting == true )
				{
					getOutCount++;
				}
				else
				{
					randomList.Add( m_molelittle[i] );
				}
			}
		}

		if ( getOutCount < 3 && randomList.Count > 0 )
		{
			int r = Random.Range( 0, randomList.Count );
			Enemy_Molelittle molelittle = (Enemy_Molelittle)randomList[r];
			molelittle.GetOutMineCar( RandomStandbyTime() );
		}

		if( m_iNowStage < 5 )
		{
			Invoke( "EnemyRandomGetOut", 2.0f );
		}
	}

	/// <summary>
	/// In stage 2, 75 of 100 draws return m_fMolelittleGetOutStandbyTime[1] and the rest return
	/// 1.5. In stage 4, draws 0-24 give 0.01, 25-74 give 1.0 and 75-99 give index 2. Any other
	/// stage uses index 0.
	/// </summary>
	float RandomStandbyTime()
	{
		if ( m_iNowStage == 2 )
		{
			return ( Random.Range( 0, 100 ) < 75 ) ? m_fMolelittleGetOutStandbyTime[1] : 1.5f;
		}
		else if ( m_iNowStage == 4 )
		{
			int randomChoice = Random.Range( 0, 100 );

			if ( randomChoice < 25 )
			{
				return 0.01f;
			}
			else if ( randomChoice >= 25 && randomChoice < 75 )
			{
				return 1.0f;
			}
			else
			{
				return m_fMolelittleGetOutStandbyTime[2];
			}
		}
		else
		{
			return m_fMolelittleGetOutStandbyTime[0];
		}
	}

	//---------------------Destroy MineCar-------------------------------------------
	void BeginDestroyMineCar()
	{
		// Locks rider 0 in its car, then starts the detach chain after
		// m_fTimeOutMineCarDestroyInterval + 1 seconds, which is 4 with defaults.
		if ( m_bHadBeginDestroyMineCar == false )
		{
			m_bHadBeginDestroyMineCar = true;
			m_iDestroyMineCarIndex = m_iConnectMineCar = -1;

			m_molelittle[0].CancelInvoke(); //Force stop
			m_molelittle[0].GetInMineCar(); //Force get in MineCar
			m_molelittle[0].m_bCanGetOut = false; //In MineCar, can't get out

			Invoke( "DestroyLastMineCar", m_fTimeOutMineCarDestroyInterval + 1.0f );
		}
		
	}

	/// <summary>
	/// Each step picks the next car in index order from 0, locks its rider in, and hands it to
	/// DoDestroyLastMineCar 2.5 seconds later. With defaults, cars are destroyed 6.5, 12, 17.5, 23
	/// and 28.5 seconds after the timeout.
	/// </summary>
	void DestroyLastMineCar()
	{
		if ( m_iDestroyMineCarIndex < m_gMolelittle.Length - 1 )
		{
			m_iDestroyMineCarIndex += 1;
			
			m_molelittle[ m_iDestroyMineCarIndex ].m_bCanGetOut = false;
			
			if ( m_molelittle[ m_iDestroyMineCarIndex ].m_bIsOuting == true )
			{
				m_molelittle[ m_iDestroyMineCarIndex ].CancelInvoke(); //Force stop
				m_molelittle[ m_iDestroyMineCarIndex ].GetInMineCar(); //Force get in MineCar
				m_molelittle[ m_iDestroyMineCarIndex ].m_bCanGetOut = false; //In MineCar, can't get out
			}

			Invoke( "DoDestroyLastMineCar", 2.5f );
		}
	}

	void DoDestroyLastMineCar()
	{
		MineCar minecar = m_molelittle[ m_iDestroyMineCarIndex ].m_gMineCar.GetComponent<MineCar>();
		minecar.DestroyMineCar();

		// Setting m_iConnectMineCar first releases this car from FixMineCarPos, so the move below
		// is not undone next frame.
		m_iConnectMineCar = m_iDestroyMineCarIndex;
		Vector3 oldPos = m_molelittle[ m_iDestroyMineCarIndex ].m_gMineCar.transform.position;

		// Car 0 is pushed m_fDisconnectMineCarDis further out; each later car is placed
		// m_fMineCarDistance behind the car detached before it, and every car is lifted 5 units.
		if ( m_iDestroyMineCarIndex == 0 )
		{
			oldPos.x += m_fDisconnectMineCarDis;
		}
		else
		{
			oldPos.x = m_molelittle[ m_iDestroyMineCarIndex - 1 ].m_gMineCar.transform.position.x - m_fMineCarDistance;
		}
		
		oldPos.y += 5.0f;
		m_molelittle[ m_iDestroyMineCarIndex ].m_gMineCar.transform.position = oldPos;
		

		if ( m_iDestroyMineCarIndex < (m_gMolelittle.Length - 1) )
		{
			Invoke( "DestroyLastMineCar", m_fTimeOutMineCarDestroyInterval );
		}
	}

	/// <summary>
	/// Shows cars 0 through the detached index again and parks the detached car 200 from the head
	/// and 30 above it, with earlier cars spaced 15 apart beyond it. With index 2, car 2 sits at
	/// head + 200, car 1 at 215 and car 0 at 230. Update then watches it close in.
	/// </summary>
	void ConnectMineCar()
	{
		if ( m_iDestroyMineCarIndex >= 0 && m_iDestroyMineCarIndex < m_gMolelittle.Length )
		{
			for ( int i = m_iDestroyMineCarIndex; i >= 0; i-- )
			{
				MineCar minecar = m_molelittle[ i ].m_gMineCar.GetComponent<MineCar>();
				minecar.ShowMineCar();
			}
			
			m_bConnecting = true;

			Vector3 oldPos = m_molelittle[ m_iDestroyMineCarIndex ].m_gMineCar.transform.position;

			oldPos.x = m_gMineCarHead.transform.position.x + m_fDisconnectMineCarDis;
			oldPos.y = m_gMineCarHead.transform.position.y + 30.0f;
			m_molelittle[ m_iDestroyMineCarIndex ].m_gMineCar.transform.rotation = new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f );
			m_molelittle[ m_iDestroyMineCarIndex ].m_gMineCar.transform.position = oldPos;

			//Set others enemy position.
			for ( int i = ( m_iDestroyMineCarIndex - 1 ); i >= 0; i-- )
			{
				oldPos = m_molelittle[ i ].m_gMineCar.transform.position;
				oldPos.x = ( m_iDestroyMineCarIndex - i ) * m_fMineCarDistance + m_molelittle[ m_iDestroyMineCarIndex ].m_gMineCar.transform.position.x;
				oldPos.y = m_gMineCarHead.transform.position.y + 30.0f;
				m_molelittle[ i ].m_gMineCar.transform.position = oldPos;
				m_molelittle[ i ].m_gMineCar.transform.rotation = new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f );
			}
		}
	}

	void FinishConnectMineCar()
	{
		m_bConnecting = false;
		SetMineCarPos();

		// This loop runs before the indices return to -1, because it needs the detached index.
		for ( int i = m_iDestroyMineCarIndex; i >= 0; i-- )
		{
			MineCar minecar = m_molelittle[ i ].m_gMineCar.GetComponent<MineCar>();
			minecar.ReSetWalkSpeed();
		}
		
		m_iDestroyMineCarIndex = m_iConnectMineCar = -1;

		if( m_iNowStage == 0 || m_iNowStage == 2 || m_iNowStage == 4 )
		{
			m_fUseTime = 0.0f;
			m_bHadBeginDestroyMineCar = false;
			
			CancelInvoke( "EnemyRandomGetOut" );
			Invoke( "EnemyRandomGetOut", 1.5f );
		}
	}

	//Function -------------------------------------------------------------------
	void KillEnemyAddOne( int _enemy )
	{
		// The heart chance is 60 in 100 when GameCollection.GetLifeCount() is 1, otherwise 40 in
		// 100. A rider holds at most one such heart; once the 4-second Destroy has run, Unity's
		// null comparison on destroyed objects lets a new one be made.
		m_iKillEnemy++; //KillEnemy Count++
		bool canCreateHeart = false;

		if ( GameCollection.GetLifeCount() == 1 )
		{
			if ( Random.Range( 0, 100 ) < 60 ) 
			{
				canCreateHeart = true;
			}
		}
		else
		{
			if ( Random.Range( 0, 100 ) < 40 ) 
			{
				canCreateHeart = true;
			}
		}

		if ( canCreateHeart == true && m_molelittle[_enemy].m_gTheNewProps == null )
		{
			m_molelittle[_enemy].m_gTheNewProps = Instantiate( m_gHeartPre, Vector3.zero, new Quaternion( 0.0f, 0.0f, 0.0f, 0.0f ) ) as GameObject; //Create heart
			Destroy( m_molelittle[_enemy].m_gTheNewProps, m_fDestroyNewPropsTiime ); //Destroy heart after a delay.
		}

		//Next Stage
		if( m_iGlobalStage == 1 )
		{
			// GotoNextStage runs before the stage value changes, so it still sees the old stage.
			// Stage 4's quota moves to 5, where no case acts and EnemyRandomGetOut stops
			// repeating.
			switch( m_iNowStage )
			{
			case 0:
				if( m_iKillEnemy >= m_iKillEnemyNumAtStage[0] )
				{
					GotoNextStage();
					m_iNowStage = 2;
				}
				break;

			case 1:
				break;

			case 2:
				if( m_iKillEnemy >= m_iKillEnemyNumAtStage[1] )
				{
					GotoNextStage();
					m_iNowStage = 4;
				}
				break;

			case 3:
				break;

			case 4:
				if( m_iKillEnemy >= m_iKillEnemyNumAtStage[2] )
				{
					GotoNextStage();
					m_iNowStage++;
				}
				break;

			case 5:
				break;

			case 6:
				break;
			}
		}
	}

	/// <summary>
	/// CancelInvoke with no name stops every pending call on this component, including the detach
	/// chain and EnemyRandomGetOut. If cars are detached, they are reconnected and the stage reset
	/// waits for FinishConnectMineCar; otherwise the reset happens here.
	/// </summary>
	void GotoNextStage()
	{
		CancelInvoke();
		m_iKillEnemy = 0;
		m_bConnecting = false;

		if ( m_iDestroyMineCarIndex >= 0 )
		{
			ConnectMineCar();
		}
		else if( m_iNowStage == 0 || m_iNowStage == 2 || m_iNowStage == 4 )
		{
			m_fUseTime = 0.0f;
			// A stage that timed out before its first detach may time out again, and rider 0 may get out.
			m_bHadBeginDestroyMineCar = false;
			m_molelittle[0].m_bCanGetOut = true;

			CancelInvoke( "EnemyRandomGetOut" );
			Invoke( "EnemyRandomGetOut", 1.5f );
		}
	}

	/// <summary>
	/// Undoes one PlayerSpeedUp step, only in the first phase and never below 0.
	/// </summary>
	void ReturnLastStage()
	{
		if ( m_iGlobalStage == 0 && m_iNowStage > 0 )
		{
			m_iNowStage -= 1;
			m_molelittle[0].AttackTypeDown();
		}
	}
}
