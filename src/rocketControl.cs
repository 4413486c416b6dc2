/*
 * Controls a rideable rocket that the player boards by entering its trigger. Boarding hides the
 * player, tags the rocket as Player, lifts it 5 units and starts flight one second later. Update
 * then moves it left at speed, climbing while the jump touch is held and falling under gravity
 * otherwise, and pitches it toward a target angle. Trigger tags and collisions choose death, save
 * points, camera areas or jumping down. Death hides the rocket, spawns a crash effect and shows
 * the UI's dead animation a second later.
 */
using UnityEngine;
using System.Collections;

public class rocketControl : MonoBehaviour {
	public Transform player;
	
	CharacterController controller;
	Transform selfTf;
	
	public float speed = 5.0f;
	float rotateSpeed = 1.0f;
	public float gravity = 30.0f;
	public float flyUpSpeed = 5;
	Vector3 velocity = Vector3.zero;
	public PlayerTouchKeys2 m_input;
	public bool isActived=false;
	
	public GameObject flyEffect;
	public GameObject startEffect;
	/// <summary>
	/// Set by a JumpDownRocket trigger. While it is set, Update flies at half speed with no
	/// vertical motion until endFlyGame runs.
	/// </summary>
	bool isJumpingDown = false;
	
	#region 受伤类
	public bool m_bHeroVisible = true;
    private int s_iBlinkTimes = 8;
    public float m_fBlinkInterval = 0.3f;

    /// <summary>
    /// Seconds of protection left after a hit. DidInjury acts only when this is exactly 0. Update
    /// counts it down and sets it to 0 the frame after it runs out.
    /// </summary>
    public float m_fInjuryProtectTimeCounter = 0f;
    static float s_InjuryProtectTime = 3f;
    private int m_iBlinkTimes = 0;
    private SHFade m_HeroFade;
    #endregion
	
	public GameObject eff_rocketCrack;
	bool isDead = false;
	Vector3 savepoint;
	Vector3 savecarpoint;
	
	GameUI m_gameUI;
	
	public AudioClip audioClipFire;
	
	public AudioClip audioClipForward;
	bool forwardsoundPlaying;
	
	public AudioClip audioClipFlyup;
	bool flyupsoundPlaying;
	
	public AudioClip audioClipHit;
	
	public float volumeFire = 1;
	public float volumeForward = 1;
	public float volumeFlyup = 1;
	public float volumeHit = 1;
	
	/// <summary>
	/// Time the jump touch was released, or -100 while it is held.
	/// </summary>
	float startRotateDownTime= -100;
	float startRotateDownDelay = 0.5f;
	
	// Use this for initialization
	void Start () {
		
		if(GameObject.Find("GameGUI"))
        {
            m_gameUI = GameObject.Find("GameGUI").GetComponent<GameUI>();
        }
		
		isDead=false;
		enabled = false;
		selfTf=transform;
		controller=GetComponent<CharacterController>();
		controller.enabled=false;
		// The child named mo stays hidden until playerGetIn shows it.
		selfTf.FindChild("mo").gameObject.SetActiveRecursively(false);
		
		flyEffect.SetActiveRecursively(false);
		startEffect.SetActiveRecursively(false);
		
        m_HeroFade = new SHFade(gameObject);
		savecarpoint=transform.position;
		// A stored rocket position replaces the placed one. Only x and y are stored, so z stays as
		// placed.
		if(PlayerPrefs.HasKey("savePointCarX")){
			Debug.Log("saveCARpoint");
			savecarpoint.x=PlayerPrefs.GetFloat("savePointCarX");
			savecarpoint.y=PlayerPrefs.GetFloat("savePointCarY");
			transform.position=savecarpoint;
		}
	}
	
	void setSavePoint(Vector3 p){
		// Stores a point 5 units above the trigger, keeping the current z of savepoint.
		savepoint=new Vector3(p.x,p.y+5,savepoint.z);
		PlayerPrefs.SetFloat("savePointX",savepoint.x);
		PlayerPrefs.SetFloat("savePointY",savepoint.y);
	}
	
	void setSaveCarPoint(Vector3 p)
	{
		savecarpoint=p;
		PlayerPrefs.SetFloat("savePointCarX",savecarpoint.x);
		PlayerPrefs.SetFloat("savePointCarY",savecarpoint.y);
	}
	
	void setActive(){
		isActived=true;
		enabled=true;
	}
	
	void playerGetIn(){
		selfTf.tag="Player";
		iTween.Stop(player.gameObject);
		player.gameObject.SendMessage("ReleaseControl");
		// The player object stays hidden for the ride. endFlyGame shows it again at the mo child's
		// position.
		player.gameObject.SetActiveRecursively(false);
		selfTf.FindChild("mo").gameObject.SetActiveRecursively(true);
		startEffect.SetActiveRecursively(true);
		GetComponent<BoxCollider>().enabled=false;
		GetComponent<CharacterController>().enabled=true;
		GetComponent<HeroCamera>().enabled=true;
		
		// The lift lasts 1 second, the same delay as the startFlyGame call, so flight starts as
		// the lift ends.
		iTween.MoveTo(gameObject,iTween.Hash("position",selfTf.position+new Vector3(0,5,0),"time",1,"easetype", iTween.EaseType.linear ));
		Invoke("startFlyGame",1);
		NGUITools.PlaySound(audioClipFire,volumeFire);
	}
	
	void startFlyGame(){
		enabled=true;
		flyEffect.SetActiveRecursively(true);
		startEffect.SetActiveRecursively(false);
		GetComponent<HeroCamera>().enabled=true;
	}
	
	void playerGetOff(){
		isJumpingDown=true;
		animation.Play("act_heroflyJumpdown");
		// endFlyGame runs when the jump-down clip finishes.
		Invoke("endFlyGame",animation["act_heroflyJumpdown"].clip.length);
	}
	
	void endFlyGame(){
		enabled=false;
		gameObject.SetActiveRecursively(false);
		player.gameObject.SetActiveRecursively(true);
		player.SendMessage("resetRollEff",SendMessageOptions.DontRequireReceiver);
		player.position=selfTf.FindChild("mo").position;	
	}
	
	#region 受伤类
	void DidInjury(int _iBlood)
    {
        // Hits that arrive during the 3 second protection window are ignored.
        if (m_fInjuryProtectTimeCounter==0)
        {
            m_fInjuryProtectTimeCounter = s_InjuryProtectTime;
			
            Renderer[] allRender = GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in allRender)
            {
                rend.material.color = Color.red;
            }

            StartCoroutine("HeroBlink");

            // After subtracting _iBlood, DidDeath is called. It subtracts 9999 more if the rocket
            // is enabled and not already dead.
            m_gameUI.subBlood(_iBlood);
			
			DidDeath();
        }
    }
	
	IEnumerator HeroBlink()
    {
        // The tint is cleared at 0.5 s, then visibility flips 8 times, once every 0.3 s. That ends
        // at 0.5 + 8 × 0.3 = 2.9 s, inside the 3 s protection, and the even count restores the
        // starting visibility.
        m_iBlinkTimes = s_iBlinkTimes;

        yield return new WaitForSeconds(0.5f);
        Renderer[] allRender = GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in allRender)
        {
            rend.material.color = new Color(1f, 1f, 1f, 1f);
        }

        while (m_iBlinkTimes> 0)
        {
            if (m_bHeroVisible == true)
            {
                m_bHeroVisible = false;
                m_HeroFade.SetVisible(m_bHeroVisible);
            }
            else
            {
                m_bHeroVisible = true;
                m_HeroFade.SetVisible(m_bHeroVisible);
            }

            m_iBlinkTimes--;

            yield return new WaitForSeconds(m_fBlinkInterval);
        }
    }
	#endregion
	
	void DidDeath()
    {
		// isDead makes the death run once, and death only counts while the script is enabled.
		if(!isDead  && enabled){
        isDead = true;
		
		m_gameUI.subBlood(9999);
		
		gameObject.SetActiveRecursively(false);
		if(eff_rocketCrack)
		{
			GameObject tempcrackeff=Instantiate(eff_rocketCrack,selfTf.position,Quaternion.identity) as GameObject;
			Destroy(tempcrackeff,2);
		}
		
		GetComponent<HeroCamera>().enabled=false;
        Invoke("DidRelived",1);
		NGUITools.stop();
		NGUITools.PlaySound(audioClipHit,volumeHit);
		}
    }
	
	bool DidRelived(){
		animation.Stop();
		
		if(m_gameUI)
        {
            m_gameUI.showDeadAnimate();
        }
		
		return true;
	}
	
	void DidBorn(){
		GameCollection.StartGame();
		// Reloads the stored rocket position after GameCollection.StartGame, in the same way as
		// Start.
		if(PlayerPrefs.HasKey("savePointCarX")){
			Debug.Log("saveCARpoint");
			savecarpoint.x=PlayerPrefs.GetFloat("savePointCarX");
			savecarpoint.y=PlayerPrefs.GetFloat("savePointCarY");
			transform.position=savecarpoint;
		}
	}
	
	void forwardsoundLength() {
		forwardsoundPlaying = false;
	}
	
	void flyupsoundLength() {
		flyupsoundPlaying = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Returning early freezes movement, rotation and the protection countdown while paused.
		if(GameState.isPause())
		{
			return ;
		}
		
		if(m_fInjuryProtectTimeCounter>0)
		{
			m_fInjuryProtectTimeCounter-=Time.deltaTime;
		}
		else{
			m_fInjuryProtectTimeCounter=0;
		}
		
		// Target pitch in degrees about x: -10 while climbing, 20 just after release, and 45 after
		// the delay or while dead.
		float targetRotate = 20.0f;
		
		if(isDead){
			targetRotate = 45;
			// While dead, horizontal speed closes 5% of its gap to zero each frame as the rocket
			// falls.
			velocity.x=Mathf.Lerp(velocity.x,0,0.05f);
			velocity.y -= gravity * Time.deltaTime;
		}
		else {
		bool getkey=m_input.m_touchJump.IsFingerDown();
		velocity.x = -speed;
		if(getkey){
			// Holding the touch sets vertical speed outright instead of adding to it, so the climb
			// is at a steady flyUpSpeed.
			velocity.y=flyUpSpeed;
			targetRotate=-10;
			
			startRotateDownTime=-100;
			
			if(!flyupsoundPlaying)
			{
				flyupsoundPlaying = true;
				// The flag blocks replays until flyupsoundLength clears it, so the climb sound
				// restarts at most every 1.5 s. The forward sound below uses a 1 s limit.
				Invoke("flyupsoundLength" ,1.5f);
				NGUITools.stop();
				NGUITools.PlaySound(audioClipFlyup,volumeFlyup);
			}
		}else{
			if(startRotateDownTime<0)
			{
				startRotateDownTime=Time.time;
				targetRotate = 20;
			}
			
			// With a startRotateDownDelay of 0.5, a release keeps 20° for half a second and then
			// aims for 45°.
			if(startRotateDownTime+startRotateDownDelay <=Time.time )
			{
				targetRotate=45;
			}
			
			velocity.y -= gravity * Time.deltaTime;
			
			if(!forwardsoundPlaying)
			{
				forwardsoundPlaying = true;
				Invoke("forwardsoundLength" ,1);
				NGUITools.stop();
				NGUITools.PlaySound(audioClipForward,volumeForward);
			}
		}
		
		// Jumping down overrides input with half speed leftward, no vertical speed and a 20°
		// pitch.
		if(isJumpingDown==true){
			velocity.x=-speed*0.5f;
			velocity.y=0;
			targetRotate = 20;
		}
		
		}
		
		// z is saved and restored around the move, so the controller can't shift the rocket off
		// its plane.
		float offZ=selfTf.position.z;
		
        controller.Move(velocity * Time.deltaTime);
		selfTf.position=new Vector3(selfTf.position.x,selfTf.position.y,offZ);
		
		// RotateTowards turns at most rotateSpeed, 1 degree per frame. Going from 20 to 45
		// therefore takes 25 frames.
		selfTf.rotation = Quaternion.RotateTowards(selfTf.rotation, Quaternion.Euler(targetRotate,270,0), rotateSpeed);
		animation.CrossFade("act_heroflyIdle");
	}
	
	void OnControllerColliderHit(ControllerColliderHit _hit ){
		// Finish objects are sent checkPlayer, as crackflatControl handles, instead of killing the
		// rocket. Any other collision except Ground kills it.
		if(_hit.gameObject.CompareTag("Finish"))
		{
			_hit.gameObject.SendMessage("checkPlayer",SendMessageOptions.DontRequireReceiver);
		}
		else if (!_hit.gameObject.CompareTag("Ground"))
		{
			DidDeath();
		}
	}
	
	void OnTriggerEnter(Collider _collider ){
		// Untagged triggers are skipped, such as a hurt area that FirecircleControl has untagged.
		if (_collider.gameObject.CompareTag("Untagged"))
		{
			return ;
		}
		
		if (_collider.gameObject.CompareTag("DeathArea"))
		{
			DidDeath();
		}
		else if (_collider.gameObject.CompareTag("CameraArea"))
        {
            // A camera area receives the current HeroCamera offset here, and OnTriggerExit sends
            // LeaveCamera.
            _collider.SendMessage("EnterCamera", HeroCamera.GetCameraOffset(), SendMessageOptions.DontRequireReceiver);
        }
		else if (_collider.CompareTag("SupperEnemy"))
        {
            DidDeath();
        }
		else if (_collider.transform == player)
		{
			playerGetIn();
		}
		else if (_collider.gameObject.CompareTag("JumpDownRocket"))
		{
			playerGetOff();
		}
		else if (_collider.gameObject.CompareTag("SavePoint") ){
			setSavePoint(_collider.transform.position);
		}
		else if (_collider.gameObject.CompareTag("SaveCarPoint") ){
			setSaveCarPoint(_collider.transform.position);
		}
	}
	
	void OnTriggerExit(Collider _collider){
		if (_collider.gameObject.CompareTag("Untagged"))
		{
			return ;
		}
		
		if (_collider.gameObject.CompareTag("CameraArea"))
        {
            _collider.SendMessage("LeaveCamera", SendMessageOptions.DontRequireReceiver);
        }
	}
}
