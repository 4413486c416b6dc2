/*
 * Moves a platform back and forth between two limit points, either horizontally, vertically or
 * along the diagonal, or round a circle centred on the first point. Start copies the limit points
 * from child transforms, records the spawn position and direction, and calls Init, which builds
 * the bounding Rect, the per-frame step and the slowdown step. Each Update checks pause, the
 * m_bCanMove flag, the start delay and the stop timer, then Move dispatches on m_moveType. The
 * straight modes slow down near an edge of the Rect, reverse, and restart the stop timer. Start
 * disables the component, so Update only runs after setActive(true).
 */
using UnityEngine;

public class PlatFormMove : MonoBehaviour
{
	public enum MoveType
	{
		e_MoveTypeStop,
		e_MoveTypeHorizonal,
		e_MoveTypeVertical,
		e_MoveTypeSlash,
		e_MoveTypeCircular
	};

	/// <summary>
	/// Bounding box of the two limit points in x and y only. It sets the slowdown edges and the
	/// debug outline drawn in Update.
	/// </summary>
	private Rect m_rMoveSpace;

	public MoveType m_moveType = MoveType.e_MoveTypeHorizonal;
	public int m_iMoveDirection = -1;	// -1 left or down  1 right or up
	private float m_fRadius;
	/// <summary>
	/// Step size per axis. Each move scales it by 30 * deltaTime. For example, speed 10 gives a
	/// horizontal step of 0.2, which is 0.2 * 30 = 6 units per second. The slash components are
	/// made non-negative, and m_iMoveDirection supplies the sign.
	/// </summary>
	private Vector3 m_v3MoveStep;
	/// <summary>
	/// True when point 02 lies up-right or down-left of point 01, so x and y change with the same
	/// sign.
	/// </summary>
	private bool m_bSlashUpLeftAndDownRight;
	public bool m_bCanMove = true;

	public float m_fSpeed = 10.0f;
	private float m_fPI2 = 2*Mathf.PI;
	private float m_fNowAngle;
	private Vector3 m_v3MoveCenter;
	private GameObject m_gPlayer;
	private bool m_bSlowTime = false;
	private Vector2 m_v2SlowStep;
	private Vector2 m_v2SlowSpeed = new Vector2(0, 0);
	
	public float m_fStopTime = 0.2f;
	/// <summary>
	/// Seconds spent in the current stop. Init sets it equal to m_fStopTime, so the first run does
	/// not pause.
	/// </summary>
	private float m_fStopTimeStep = 0.0f;
	public float fSlowTimeDistance = 2.0f;	// 靠近终点

	public float m_fStartTime = 1.0f;		// 刚一开始，减速显示
	/// <summary>
	/// Starts far in the past, so the start delay has already elapsed until setActive restarts it.
	/// </summary>
	private float startTimeStep = -100.0f;


	private Vector3 m_v3OriginalPoint;	// 出生点
	private int m_iOriginalDir;		// 出生方向

	private Transform platTransform;

	private Vector3 m_v3MovePoint_01 = Vector3.zero;
	private Vector3 m_v3MovePoint_02 = Vector3.zero;

	private bool movesoundPlaying = false;
	public AudioClip audioClipMove;

	public float volumeMove = 1.0f;

    void Start()
    {
		// Update is not called on a disabled MonoBehaviour, so the platform stays still until
		// setActive(true).
		this.enabled = false;

		platTransform = transform;

		m_gPlayer = GameObject.FindGameObjectWithTag("Player");

		// A missing child leaves its point at Vector3.zero. The positions are copied once, so the
		// limits do not follow the platform even though the points are its children.
		Transform point_01 = platTransform.FindChild( "MoveLimitPoint_01");
		if ( point_01)
		{
			m_v3MovePoint_01 = point_01.position;
		}
		Transform point_02 = platTransform.FindChild( "MoveLimitPoint_02");
		if ( point_02)
		{
			m_v3MovePoint_02 = point_02.position;
		}

		m_v3OriginalPoint = platTransform.position;
		m_iOriginalDir = m_iMoveDirection;

        Init();
    }

	/// <summary>
	/// Init runs again with the new points. In slash mode it also snaps the platform to one end.
	/// </summary>
	public void SetMovePoint( Vector3 _v3Pos_01, Vector3 _v3Pos_02)
	{
		m_v3MovePoint_01 = _v3Pos_01;
		m_v3MovePoint_02 = _v3Pos_02;

		Init ();
	}
	
	/// <summary>
	/// Invoke calls this 65 seconds after the clip starts, which lets the clip play again.
	/// </summary>
	void  movesoundLength(){
		movesoundPlaying = false;
	}
	
    void Update()
    {
		if ( GameState.isPause())
		{
			return;
		}

		if ( !m_bCanMove)
		{
			return;
		}

		// For m_fStartTime seconds after startTimeStep, nothing moves and no sound plays.
		if ( startTimeStep + m_fStartTime > Time.time)
		{
			return ;
		}
		
		if(movesoundPlaying == false){
			movesoundPlaying = true;
			Invoke("movesoundLength",65);
			NGUITools.PlaySound(audioClipMove,volumeMove);
		}
		
		// With a positive stop time, a frame either counts up the pause or moves, never both. A
		// stop time of zero or less skips the pause entirely.
		if ( m_fStopTime > 0)
		{
			if ( m_fStopTimeStep >= m_fStopTime)
			{
				if ( m_moveType != MoveType.e_MoveTypeStop)
				{
					Move();
				}
			}
			else
			{
				m_fStopTimeStep += Time.deltaTime;
			}
		}
		else
		{
			if ( m_moveType != MoveType.e_MoveTypeStop)
			{
				Move();
			}
		}


		// 画平台范围
		Debug.DrawLine( new Vector3( m_rMoveSpace.xMin, m_rMoveSpace.yMin, 0),new Vector3( m_rMoveSpace.xMin, m_rMoveSpace.yMax, 0));
		Debug.DrawLine( new Vector3( m_rMoveSpace.xMax, m_rMoveSpace.yMin, 0),new Vector3( m_rMoveSpace.xMax, m_rMoveSpace.yMax, 0));
		Debug.DrawLine( new Vector3( m_rMoveSpace.xMin, m_rMoveSpace.yMin, 0),new Vector3( m_rMoveSpace.xMax, m_rMoveSpace.yMin, 0));
		Debug.DrawLine( new Vector3( m_rMoveSpace.xMin, m_rMoveSpace.yMax, 0),new Vector3( m_rMoveSpace.xMax, m_rMoveSpace.yMax, 0));

    }

    void Init()
    {
		// Taking the minimum and the absolute size lets the two points be given in either order.
		m_rMoveSpace = new Rect( Mathf.Min( m_v3MovePoint_01.x, m_v3MovePoint_02.x),
		                        Mathf.Min( m_v3MovePoint_01.y, m_v3MovePoint_02.y),
		                        Mathf.Abs( m_v3MovePoint_02.x-m_v3MovePoint_01.x),
		                        Mathf.Abs( m_v3MovePoint_02.y-m_v3MovePoint_01.y));

		// 得到移动方向
		if ( m_moveType == MoveType.e_MoveTypeHorizonal)
		{
			m_v3MoveStep = new Vector3( m_fSpeed * 0.02f, 0, 0);
		}
		else if ( m_moveType == MoveType.e_MoveTypeVertical)
		{
			m_v3MoveStep = new Vector3( 0, m_fSpeed * 0.02f, 0);
		}
		else if ( m_moveType == MoveType.e_MoveTypeSlash)
		{
			m_bSlashUpLeftAndDownRight = (m_v3MovePoint_01.x <= m_v3MovePoint_02.x)&&(m_v3MovePoint_01.y <= m_v3MovePoint_02.y) ||
				(m_v3MovePoint_01.x >= m_v3MovePoint_02.x)&&(m_v3MovePoint_01.y >= m_v3MovePoint_02.y);

			Vector3 v3Delta = m_v3MovePoint_02 - m_v3MovePoint_01;

			float fLen = Vector3.Distance( m_v3MovePoint_01, m_v3MovePoint_02);

			// Splits the speed along the line. For example, points (0,0) and (3,4) with speed 10
			// give a length of 5 and a step of (0.12, 0.16).
			m_v3MoveStep = new Vector3( Mathf.Abs( m_fSpeed * 0.02f * v3Delta.x / fLen), 
			                           Mathf.Abs( m_fSpeed * 0.02f * v3Delta.y / fLen), 0);

			// A positive direction starts at point 01, any other value starts at point 02.
			if ( m_iMoveDirection > 0)
			{
				platTransform.position = m_v3MovePoint_01;
			}
			else
			{
				platTransform.position = m_v3MovePoint_02;
			}

		}
		else if ( m_moveType == MoveType.e_MoveTypeCircular)
		{
			// The centre is point 01, and the radius is the current distance to it, so the
			// platform's placement sets the circle.
			m_v3MoveCenter = m_v3MovePoint_01;
			m_fRadius = Vector3.Distance( transform.position, m_v3MovePoint_01);

			Vector2 v2Offset = new Vector2( -m_v3MovePoint_01.x + platTransform.position.x, -m_v3MovePoint_01.y + platTransform.position.y);

			// CircularMove puts Sin on x and Cos on y, so the start angle is Atan2(x, y), kept in
			// [0, 2*PI) for the wrap checks.
			m_fNowAngle = Mathf.Atan2( v2Offset.x, v2Offset.y);
			if ( m_fNowAngle < 0)
			{
				m_fNowAngle += m_fPI2;
			}
		}

		// Amount taken off the step on each frame of slowing. A step of 0.2 over distance 2 gives
		// 0.2 * 0.2 / 2 * 0.5 = 0.01, so the step reaches zero after 20 frames. It is not scaled by
		// deltaTime, so the slowdown counts frames. Both axes slow in proportion to their steps, so
		// a diagonal keeps its line; an axis with a zero step gets a zero slow step.
		m_v2SlowStep = new Vector2( m_v3MoveStep.x*m_v3MoveStep.magnitude/fSlowTimeDistance * 0.5f, 
		                           m_v3MoveStep.y*m_v3MoveStep.magnitude/fSlowTimeDistance * 0.5f);


		// Resets the pause, slowdown and speed state so a restart begins cleanly.
		m_fStopTimeStep = m_fStopTime;
		m_v2SlowSpeed = Vector2.zero;

		m_bSlowTime = false;
	}

	void Move()
	{
		switch (m_moveType)
		{
		case MoveType.e_MoveTypeHorizonal:
			HorizonalMove();
			break;
		case MoveType.e_MoveTypeVertical:
			VerticalMove();
			break;
		case MoveType.e_MoveTypeSlash:
			SlashMove();
			break;
		case MoveType.e_MoveTypeCircular:
			CircularMove();
			break;
		}

	}

	void HorizonalMove()
	{
		// 计算是否是靠在墙面移动，不是就移动，要是，移动==> 减速 ==> 加速
		if (m_iMoveDirection == -1)
		{
			// Slowing begins once the platform is within fSlowTimeDistance of the edge it is
			// heading toward.
			if( platTransform.position.x < (m_rMoveSpace.xMin + fSlowTimeDistance))	// 到边缘了就减速
			{
				m_bSlowTime = true;
			}
		}
		if ( m_iMoveDirection == 1)
		{
			if( platTransform.position.x > (m_rMoveSpace.xMax - fSlowTimeDistance))	// 到边缘了就减速
			{
				m_bSlowTime = true;
			}
		}

		if ( m_bSlowTime)
		{
			// Each slowing frame removes another m_v2SlowStep from the step, so the speed falls
			// linearly per frame.
			m_v2SlowSpeed.x += m_v2SlowStep.x;

			float fStepX = m_v3MoveStep.x - m_v2SlowSpeed.x;
			// A step of exactly zero still counts as moving. Only a negative step ends the
			// slowdown.
			if ( fStepX >= 0)
			{
				// Translate uses the platform's local axes by default, while the edge checks read
				// the world position.
				platTransform.Translate( fStepX * m_iMoveDirection * 30.0f * Time.deltaTime,0,0);
			}
			else	// 速度到底速了
			{
				m_bSlowTime = false;
				
				m_v2SlowSpeed = new Vector2( 0,0);
				
				if ( m_iMoveDirection == -1)
				{
					m_iMoveDirection = 1;
				}
				else
				{
					m_iMoveDirection = -1;
				}
				
				// 减速停下，如果不减速，就会瞬间调头，没有合适的动画过度， 不合逻辑
				if ( m_fStopTime > 0)
				{
					m_fStopTimeStep = 0;
				}
			}
		}
		else
		{
			platTransform.Translate( m_v3MoveStep.x * m_iMoveDirection * 30.0f * Time.deltaTime, 0,0);
		}
	}

	void VerticalMove()
	{
		// 计算是否是靠在墙面移动，不是就移动，要是，移动==> 减速 ==> 加速
		if (m_iMoveDirection == -1)
		{
			// Same edge test as the horizontal case, applied to y.
			if( platTransform.position.y < (m_rMoveSpace.yMin + fSlowTimeDistance))	// 到边缘了就减速
			{
				m_bSlowTime = true;
			}
		}
		if ( m_iMoveDirection == 1)
		{
			if( platTransform.position.y > (m_rMoveSpace.yMax - fSlowTimeDistance))	// 到边缘了就减速
			{
				m_bSlowTime = true;
			}
		}
		
		if ( m_bSlowTime)
		{
			m_v2SlowSpeed.y += m_v2SlowStep.y;
			
			float fStepY = m_v3MoveStep.y - m_v2SlowSpeed.y;
			if ( fStepY >= 0)
			{
				platTransform.Translate( 0, fStepY * m_iMoveDirection * 30.0f * Time.deltaTime,0);
			}
			else	// 速度到底速了
			{
				m_bSlowTime = false;

				m_v2SlowSpeed = new Vector2( 0,0);

				// 减速停下，如果不减速，就会瞬间调头，没有合适的动画过度， 不合逻辑
				if ( m_fStopTime > 0)
				{
					// Same turnaround as the horizontal case. Here the stop timer is reset before
					// the direction flips, but the result is the same.
					m_fStopTimeStep = 0;
				}

				if ( m_iMoveDirection == -1)
				{
					m_iMoveDirection = 1;
				}
				else
				{
					m_iMoveDirection = -1;
				}

			}
		}
		else
		{
			platTransform.Translate( 0, m_v3MoveStep.y * m_iMoveDirection * 30.0f * Time.deltaTime, 0);
		}
	}

	void SlashMove()
	{
		// 斜线移动，也靠的上左，右下，这里上右，下左
		// 上右往右上角移动，下左往左下角移动
		//  从实际运作来看，没必要翻转Y轴，只要X坐标方向一致就OK了
		if ( m_bSlashUpLeftAndDownRight)
		{
			// Slowing starts only when both x and y are within fSlowTimeDistance of the corner
			// being approached.
			if ( m_iMoveDirection == 1) // 右上
			{
				if( platTransform.position.x > (m_rMoveSpace.xMax - fSlowTimeDistance))	// 到边缘了就减速
				{
					if( platTransform.position.y > (m_rMoveSpace.yMax - fSlowTimeDistance))
					{
						m_bSlowTime = true;
					}
				}
			}
			if ( m_iMoveDirection == -1)	// 下左
			{
				if( platTransform.position.x < (m_rMoveSpace.xMin + fSlowTimeDistance))	// 到边缘了就减速
				{
					if( platTransform.position.y < (m_rMoveSpace.yMin + fSlowTimeDistance))
					{
						m_bSlowTime = true;
					}
				}
			}

			if ( m_bSlowTime)
			{
				m_v2SlowSpeed.x += m_v2SlowStep.x;
				m_v2SlowSpeed.y += m_v2SlowStep.y;
				
				float fStepX = m_v3MoveStep.x - m_v2SlowSpeed.x;
				float fStepY = m_v3MoveStep.y - m_v2SlowSpeed.y;
				// The turnaround happens when either axis step stops being positive. Both axes
				// slow in proportion, so they reach zero together.
				if ( fStepX > 0 && fStepY > 0)
				{
					platTransform.Translate( fStepX * m_iMoveDirection * 30.0f * Time.deltaTime, 
					                        fStepY * m_iMoveDirection * 30.0f * Time.deltaTime,
					                        0);
				}
				else	// 速度到底速了
				{
					// 减速停下，如果不减速，就会瞬间调头，没有合适的动画过度， 不合逻辑

					if ( m_fStopTime > 0)
					{
						m_fStopTimeStep = 0;
					}

					m_bSlowTime = false;

					m_v2SlowSpeed = new Vector2( 0,0);

					if ( m_iMoveDirection == -1)
					{
						m_iMoveDirection = 1;
					}
					else
					{
						m_iMoveDirection = -1;
					}
					
				}
			}
			else
			{
				platTransform.Translate( m_v3MoveStep.x * m_iMoveDirection * 30.0f * Time.deltaTime, 
				                        m_v3MoveStep.y * m_iMoveDirection * 30.0f * Time.deltaTime,
				                        0);
			}
		}
		else	// 左上，右下
		{
			// On this diagonal x is negated, so a positive direction moves left and up, and a
			// negative one moves right and down.
			if ( m_iMoveDirection == 1) // 左上
			{
				if( platTransform.position.x < (m_rMoveSpace.xMin + fSlowTimeDistance))	// 到边缘了就减速
				{
					if( platTransform.position.y > (m_rMoveSpace.yMax - fSlowTimeDistance))
					{
						m_bSlowTime = true;
					}
				}
			}
			if ( m_iMoveDirection == -1)	// 右下
			{
				if( platTransform.position.x > (m_rMoveSpace.xMax - fSlowTimeDistance))	// 到边缘了就减速
				{
					if( platTransform.position.y < (m_rMoveSpace.yMin + fSlowTimeDistance))
					{
						m_bSlowTime = true;
					}
				}
			}
			
			if ( m_bSlowTime)
			{
				m_v2SlowSpeed.x += m_v2SlowStep.x;
				m_v2SlowSpeed.y += m_v2SlowStep.y;
				
				float fStepX = m_v3MoveStep.x - m_v2SlowSpeed.x;
				float fStepY = m_v3MoveStep.y - m_v2SlowSpeed.y;
				if ( fStepX > 0 && fStepY > 0)
				{
					// The x step is negated to follow the up-left to down-right line.
					platTransform.Translate( -fStepX * m_iMoveDirection * 30.0f * Time.deltaTime, 
					                        fStepY * m_iMoveDirection * 30.0f * Time.deltaTime,
					                        0);
				}
				else	// 速度到底速了
				{
					// 减速停下，如果不减速，就会瞬间调头，没有合适的动画过度， 不合逻辑

					if ( m_fStopTime > 0)
					{
						m_fStopTimeStep = 0;
					}

					m_bSlowTime = false;

					m_v2SlowSpeed = new Vector2( 0,0);

					if ( m_iMoveDirection == -1)
					{
						m_iMoveDirection = 1;
					}
					else
					{
						m_iMoveDirection = -1;
					}
				}
			}
			else
			{
				platTransform.Translate( -m_v3MoveStep.x * m_iMoveDirection * 30.0f * Time.deltaTime, 
				                        m_v3MoveStep.y * m_iMoveDirection * 30.0f * Time.deltaTime,
				                        0);
			}
		}
	}
	
	void CircularMove()
	{
		if ( m_iMoveDirection == 1)
		{
			// At 2*PI the angle wraps to 0 and that frame adds no angle, so the platform holds its
			// position for one frame. The backward wrap below works the same way.
			if ( m_fNowAngle >= m_fPI2)
			{
				m_fNowAngle = 0;
			}
			else
			{
				// The angle rate is m_fSpeed * 0.15 radians per second. For example, speed 10
				// turns at 1.5 rad/s.
				m_fNowAngle += m_fSpeed * 0.005f * 30.0f * Time.deltaTime;
			}
		}
		else
		{
			if ( m_fNowAngle <= 0)
			{
				m_fNowAngle = m_fPI2;
			}
			else
			{
				m_fNowAngle -= m_fSpeed * 0.005f * 30.0f * Time.deltaTime ;
			}
		}
		
		// Angle 0 places the platform straight above the centre, and a growing angle moves it
		// toward +x, which is clockwise.
		platTransform.position = new Vector3( Mathf.Sin(m_fNowAngle) * m_fRadius, 
		                                      Mathf.Cos(m_fNowAngle) * m_fRadius,
		                                      0) + m_v3MoveCenter;
		
	}


	/// <summary>
	/// Only the flag changes. Timers and slowdown state stay as they are, so movement resumes
	/// mid-slowdown if it was stopped there.
	/// </summary>
	public void BeginMove()
	{
		m_bCanMove = true;
	}

	public void StopMove()
	{
		m_bCanMove = false;
	}

	public bool GetIsMoving()
	{
		return m_bCanMove;
	}


	/// <summary>
	/// This is the intended switch for running the platform. Turning it off also resets it to its
	/// spawn state.
	/// </summary>
	public void setActive( bool isEnabled)
	{
		// Turning the platform on from off restarts the start delay, so it pauses before moving.
		if ( this.enabled == false && isEnabled)	// 方便出现时也有前置效果
		{
			startTimeStep = Time.time;
		}

		this.enabled = isEnabled;
		// On disable, the platform returns to its spawn position and direction, the start delay
		// restarts, and Init rebuilds the steps.
		if ( this.enabled == false)
		{
            if (platTransform)
            {
                platTransform.position = m_v3OriginalPoint;
            }
			m_iMoveDirection = m_iOriginalDir;

			startTimeStep = Time.time;

			Init();
			
			// Stops sound through NGUITools and clears the flag, so the move clip plays again on
			// the next run.
			NGUITools.stop();
			movesoundPlaying = false;
		}
	}
}
