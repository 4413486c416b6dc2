/*
 * Drives the hero's legacy Animation component from the flags of a playerController on the same
 * object. Each LateUpdate first copies the controller's flags into local fields, toggles the dust,
 * pat and hurt effects and reassigns clip layers, then picks clips in a fixed priority order where
 * the first matching state wins. Jump and fall are handled after that chain so they can blend on
 * top of it. Animation events added in Start call the *Finish methods at the end of clips,
 * advancing jumpstate, rollState and grovelState, which setAnimation reads on the next frame.
 */
using UnityEngine;

public class playerAnimation : MonoBehaviour {
	
	public Transform downBodyJoint;
	public Transform upBodyJoint;
	public Transform upBodyJoint2;
	public Transform handJoint;
	
	public GameObject DustEffect;
	
	public GameObject patEffectPrefab;
	public GameObject PatEffect;
 
	public GameObject HurtEffect;
	
	private bool isBrakRotate;
	private bool isBraking;
	private bool isCatching;
	private bool isCatched;
	private bool isCatchedRope;
	private bool isFlaping;
	private bool isFalling;
	private bool isGrabed;
	private bool isGroveled;
	private bool isHurting;
	private bool isJumping;
	private bool isFlowerJump;
	private bool isPating;
	
	private bool isDead;
	private bool isDizzy;
	private bool isRolling;
	private bool isRollEnding;
	private bool isRollJump;
	private bool isRollReady;
	private bool isSlip;
	private bool isThrowing;
	private bool isWalking;
	
	
	private playerController player;
	/// <summary>
	/// Phase fields: -1 means inactive, 0 means the first clip has started, and 1 means the second
	/// phase has been reached, either through an end-of-clip event or, for jumps, through falling
	/// velocity.
	/// </summary>
	private int jumpstate = -1;
	private int rollState = -1;
	private int grovelState = -1;
	private int grabState = -1;
	private int fallState = -1;
	
	void Start ()
	{
		// Without a controller the component disables itself, so LateUpdate never reads a null
		// player; readyAnimation still runs.
		player = GetComponent<playerController>();
		if (!player) {
			enabled = false;
			Debug.Log("can not found a player!");
		}
		readyAnimation();		
	}
	
	/// <summary>
	/// Runs once. Every clip name indexed here must exist on the Animation component. Each event's
	/// time equals its clip's length so it fires on the last frame, and the receiving methods take
	/// no argument.
	/// </summary>
	void readyAnimation(){
		// for jump layer
		animation.AddClip(animation["act_heroJump_ready"].clip,"act_heroJump_walkReady");
		animation["act_heroJump_walkReady"].AddMixingTransform(upBodyJoint);
		animation["act_heroJump_walkReady"].layer = 1;
		AnimationEvent jumpreadyevent = new AnimationEvent();
		jumpreadyevent.functionName = "jumpReadyFinish";
		jumpreadyevent.floatParameter = 1.0f;
		jumpreadyevent.time = animation["act_heroJump_ready"].clip.length;
		animation["act_heroJump_ready"].clip.AddEvent(jumpreadyevent);
		
		animation.AddClip(animation["act_heroJump_ground"].clip,"act_heroJump_walkGround");
		animation["act_heroJump_walkGround"].AddMixingTransform(upBodyJoint2);
		animation["act_heroJump_walkGround"].layer = 1;
		AnimationEvent jumpgroundevent = new AnimationEvent();
		jumpgroundevent.functionName = "jumpGroundFinish";
		jumpgroundevent.floatParameter = 1.0f;
		jumpgroundevent.time = animation["act_heroJump_ground"].clip.length;
		animation["act_heroJump_ground"].clip.AddEvent(jumpgroundevent);	
		animation["act_heroJump_walkGround"].clip.AddEvent(jumpgroundevent);
		
		// for roll layer
		animation["act_heroRoll_ready"].layer = 1;
		animation["act_heroRoll_roll"].layer = 1;
		AnimationEvent rollreadyevent = new AnimationEvent();
		rollreadyevent.functionName = "rollReadyFinish";
		rollreadyevent.floatParameter = 1.0f;
		rollreadyevent.time = animation["act_heroRoll_ready"].clip.length;
		animation["act_heroRoll_ready"].clip.AddEvent(rollreadyevent);
		AnimationEvent rollendevent = new AnimationEvent();
		rollendevent.functionName = "rollEndFinish";
		rollendevent.floatParameter = 1.0f;
		rollendevent.time = animation["act_heroRoll_end"].clip.length;
		animation["act_heroRoll_end"].clip.AddEvent(rollendevent);
		
		// for groveling animation
		AnimationEvent grovelingevent = new AnimationEvent();
		grovelingevent.functionName = "grovelingFinish";
		grovelingevent.floatParameter = 1.0f;
		grovelingevent.time = animation["act_heroGroveling"].clip.length;
		animation["act_heroGroveling"].clip.AddEvent(grovelingevent);
		
		// for catch animation
		animation.AddClip(animation["act_heroCatch"].clip, "act_heroCatch_walking");
		animation["act_heroCatch_walking"].AddMixingTransform(upBodyJoint);
		animation["act_heroCatch_walking"].layer = 1;
		animation["act_heroCatch_walking"].speed = 1.5f;
		AnimationEvent catchevent = new AnimationEvent();
		catchevent.functionName = "catchFinish";
		catchevent.floatParameter = 1.0f;
		catchevent.time = animation["act_heroCatch"].clip.length;
		animation["act_heroCatch"].clip.AddEvent(catchevent);
		
		animation["act_heroCatch"].speed = 2.0f;
		AnimationEvent catchevent2 = new AnimationEvent();
		catchevent2.functionName = "catchFinish";
		catchevent2.floatParameter = 1.0f;
		// Event time is measured in clip time, so the event still fires at the clip's end even
		// though this state plays at 1.5x speed.
		catchevent2.time = animation["act_heroCatch_walking"].clip.length;
		animation["act_heroCatch_walking"].clip.AddEvent(catchevent2);
		
		// Kept enabled at weight 0 on layer 12 and masked to the hand joint, so catchFinish only
		// has to raise the weight for the hands to hold their pose over every lower layer.
		animation["act_heroCatched"].weight = 0;
		animation["act_heroCatched"].AddMixingTransform(handJoint);
		animation["act_heroCatched"].layer = 12;
		animation["act_heroCatched"].enabled = true;
		
		// for throw animation
		AnimationEvent throwevent = new AnimationEvent();
		throwevent.functionName = "throwFinish";
		throwevent.floatParameter = 1.0f;
		throwevent.time = animation["act_heroThrow"].clip.length;
		animation["act_heroThrow"].clip.AddEvent(throwevent);
		
		animation["act_heroThrow"].speed = 3.0f;

		animation.AddClip(animation["act_heroThrow"].clip, "act_heroThrow_walking");
		animation["act_heroThrow_walking"].AddMixingTransform(upBodyJoint);
		animation["act_heroThrow_walking"].layer = 13;
		animation["act_heroThrow_walking"].speed = 1.5f;
		AnimationEvent throwevent2 = new AnimationEvent();
		throwevent2.functionName = "throwFinish";
		throwevent2.floatParameter = 1.0f;
		throwevent2.time = animation["act_heroThrow_walking"].clip.length;
		animation["act_heroThrow_walking"].clip.AddEvent(throwevent2);
		
		AnimationEvent fallgroundevent = new AnimationEvent();
		fallgroundevent.functionName = "fallFinish";
		fallgroundevent.floatParameter = 1.0f;
		fallgroundevent.time = animation["act_heroFall_ground"].clip.length;
		animation["act_heroFall_ground"].clip.AddEvent(fallgroundevent);
		
		// Stop disables every state, including act_heroCatched just enabled above; catchFinish
		// re-enables it.
		animation.Stop();
        
    }
	
	/// <summary>
	/// Called by the end event of either throw clip. Clearing isCatched lets the catching branch in
	/// setAnimation run again.
	/// </summary>
	void throwFinish(){
		
		isCatched = false;
		
		animation["act_heroThrow"].layer = 0;
		animation["act_heroThrow_walking"].weight = 0;
		animation["act_heroThrow_walking"].enabled = false;
        animation["act_heroThrow_walking"].time = 0;
	
		animation["act_heroCatched"].weight = 0;
	}
	
	/// <summary>
	/// Reached when a catch clip ends. Setting isCatched blocks the catching branch and shows the
	/// held-hands overlay.
	/// </summary>
	void catchFinish(){
		isCatched = true;
		
		animation["act_heroCatch_walking"].weight = 0;
		animation["act_heroCatch_walking"].enabled = false;
        animation["act_heroCatch_walking"].time = 0;
		
		animation["act_heroCatch"].layer = 0;
		
		animation["act_heroCatched"].layer = 12;
		animation["act_heroCatched"].weight = 1;
		animation["act_heroCatched"].enabled = true;	
	}
	
	/// <summary>
	/// Resets the catch states' layer, weight and time so a later catch starts from the beginning.
	/// </summary>
	void cancelCatch(){
		animation["act_heroCatch_walking"].layer = 0;
		animation["act_heroCatch_walking"].weight = 0;
		animation["act_heroCatch_walking"].enabled = false;
        animation["act_heroCatch_walking"].time = 0;
		
		animation["act_heroCatch"].layer = 0;
	}
	
	void grovelingFinish(){
		grovelState = 1;
	}
	
	void fallFinish(){
		animation["act_heroFall_ground"].layer = 0;	
		
	}
	
	void jumpReadyFinish(){
		jumpstate = 1;	
	}
	
	void jumpGroundFinish(){
		jumpstate = -1;	
	}
	
	void rollReadyFinish(){
		rollState = 1;	
	}
	
	void rollEndFinish(){
		rollState = -1;	
		animation["act_heroRoll_roll"].layer = 0;
	}
	
	/// <summary>
	/// Only the first true flag in this chain plays; for example, if the hero is both hurt and
	/// walking, only act_heroHurt plays.
	/// </summary>
	void setAnimation ()
	{
		if (isHurting) {
			animation.Play("act_heroHurt");
		} else if (isDead) {
			animation.Play("act_heroDie");
		} else if (isFlaping){
			animation.CrossFade("act_heroFlap");
		} else if (isCatching && !isCatched){
			if (isWalking){
				// The upper-body copy on layer 10 overrides the torso while the run clip keeps the
				// legs moving.
				animation["act_heroCatch_walking"].layer = 10;
				animation["act_heroCatch_walking"].enabled = true;
				animation["act_heroCatch_walking"].weight = 1.0f;
				animation.Play("act_herorun0000");
			} else {
				animation["act_heroCatch"].layer = 10;
				animation.CrossFade("act_heroCatch");
			}
		} else if (isSlip){
			animation.CrossFade("act_heroSlip");
		} else if (isDizzy){
			animation.CrossFade("act_heroDizzy",0.1f);	
		} else if (isThrowing){
			
			// Catch clips are stopped and reset before throwing so they do not stay blended over
			// the throw.
			if (animation.IsPlaying("act_heroCatch_walking")){
				animation.Stop("act_heroCatch_walking");	
			}
			
			if (animation.IsPlaying("act_heroCatch")){
				animation.Stop("act_heroCatch");	
			}
			
			cancelCatch();
			
			if (isWalking){
				animation["act_heroThrow_walking"].enabled = true;
				animation["act_heroThrow_walking"].weight = 1.0f;
				animation.Play("act_herorun0000");
			} else {
				animation["act_heroThrow"].layer = 13;
				animation.Play("act_heroThrow");
			}
		} else if (isWalking) {
			// Lowers the landing clip so it cannot override the run.
			animation["act_heroFall_ground"].layer = 0;
			
			if (isGrabed){
				animation ["act_heroGrabMove"].speed = 2.0f;
				animation.CrossFade ("act_heroGrabMove");
			} else {
				animation ["act_herorun0000"].speed = 1.3f;
				animation.CrossFade ("act_herorun0000");
			}
		} else if (isGrabed){
			animation.CrossFade("act_heroGrabIdle",0.3f);
		} else if (isRolling){
			// Clearing jumpstate keeps the landing clip from firing after a roll ends.
			jumpstate = -1;
			
			// Example: the first rolling frame moves -1 to 0 and crossfades the ready clip. Its
			// end event sets 1, and the next frame plays the roll clip. The IsPlaying checks stop
			// either clip from restarting every frame.
			if (rollState == -1){
				rollState = 0;
			}
			
			if (isRollEnding){
				rollState = -1;
				animation["act_heroRoll_roll"].layer = 0;
				animation.CrossFade("act_herorun0000");
			} else if(rollState == 0 && !animation.IsPlaying("act_heroRoll_ready")){
				animation["act_heroRoll_ready"].layer = 1;
				animation.CrossFade("act_heroRoll_ready");
			} else if (rollState == 1 && !animation.IsPlaying("act_heroRoll_roll")){
				animation["act_heroRoll_roll"].layer = 1;
				animation.Play("act_heroRoll_roll");
			}
			
		} else if (isBraking){
			if (isBrakRotate){
				animation.Play("act_heroBrake_rotate");
			} else {
				animation.Play("act_heroBrake");	
			}
        
		} else if (isPating){
			animation ["act_heroPat"].speed = 1.5f;
			animation.CrossFade("act_heroPat");
		} else if (isGroveled){
			
			// -1 to 0 starts act_heroGroveling; its end event sets 1, and the next frame
			// crossfades act_heroGroveled and returns to 0 so it is not re-triggered.
			// checkPlayerState resets the state to -1 once groveling stops.
			if (grovelState == -1){
				grovelState = 0;
				animation.CrossFade("act_heroGroveling");
			} else if (grovelState == 1){
				grovelState = 0;
				animation.CrossFade("act_heroGroveled");
			}
			
		} else if (isCatchedRope){
			animation.CrossFade("act_heroGrabRope");
		} else {
			animation.CrossFade("act_herostand0000",0.3f);
		}
		
		
		// Runs after the chain above, so jump clips crossfade in addition to whatever it picked.
		if(isJumping){
			if (isFlowerJump){
				if (jumpstate == 0){
					animation.CrossFade("act_heroFlowerJump",0.3f);
				} else if (jumpstate == 1) {
					animation.CrossFade("act_heroFlowerJump_fall");
				}
			} else {
				if (jumpstate == 0){
		      		animation.CrossFade("act_heroJump_jump",0.3f);
				} else if (jumpstate == 1){
					animation.CrossFade("act_heroJump_fall");
				}
			}
		} else if (!isGrabed && jumpstate == 1){
			if(isWalking){
				jumpstate = -1;
			} else {
				animation.Play("act_heroJump_ground");
			}
		}
		
		// fallState 0 records that the hero was airborne. On the first frame not falling, the
		// landing clip goes to layer 1 unless the hero is walking.
		if (isFalling){
			if (fallState == -1){
				fallState = 0;
			}
			animation.CrossFade("act_heroFall_air");
		} else if (fallState == 0){
			fallState = -1;
			if (!isWalking){
				animation["act_heroFall_ground"].layer = 1;
				animation.CrossFade("act_heroFall_ground");
			}
		}
		
	}
	
	/// <summary>
	/// Copies flags and sets layers; setAnimation relies on these layer values being current.
	/// </summary>
	void checkPlayerState(){
		
		isBrakRotate = player.isBrakeRotate;
		isBraking = player.isBraking;
		isCatchedRope = player.catchRope;
		isCatching = player.isCatching;
		isDead = player.dead;
		isDizzy = player.isDizzy;
		isFalling = player.isFalling;
		isFlaping = player.isFlaping;
		isGrabed = player.isGrabed;
		isGroveled = player.isGrovel;
		isHurting = player.isHurting;
		isJumping = player.isJumping;
		// All three jump kinds share the flower-jump clips.
		isFlowerJump = player.isFlowerJump | player.isEnemyJump | player.isTurnstabJump;
		isPating = player.isPating;
		isRolling = player.isRolling;
		isRollEnding = player.isRollEnding;
		isRollJump = player.isRollJump;
		isSlip = player.isSlip;
		isThrowing = player.isThrowing;
		// Needs both horizontal velocity and input direction. For example, velocity.x = 2 with
		// moveDir.x = 0 gives false, so sliding without input is not shown as running.
		isWalking = player.playerVelovity.x != 0
													&& player.moveDir.x != 0
													&& !isRolling
                          && !isJumping
                          && !isBraking
													&& !isCatchedRope;


		DustEffect.SetActiveRecursively(isWalking && player.grounded);


		// Only one pat effect exists at a time. resetPatEff destroys it after 0.8 s, so holding a
		// pat for 2 s spawns effects at about 0, 0.8 and 1.6 s.
		if (isPating){
			if (!PatEffect){
				PatEffect = (GameObject)Instantiate(patEffectPrefab,transform.position,Quaternion.identity);
				Invoke("resetPatEff",0.8f);
			}
		}
		
		HurtEffect.SetActiveRecursively(isHurting);
		
		
		if (isJumping){
			// y < 0 means falling (1); y >= 0, including exactly 0, counts as rising (0).
			if (player.playerVelovity.y < 0){
				jumpstate = 1;
			}else {
				jumpstate = 0;
			}
			
		}
		
		// A state gets a nonzero layer only while it is active, so it overrides layer-0 clips and
		// drops back afterwards.
		if (isFlowerJump){
			animation["act_heroFlowerJump"].layer = 1;
			animation["act_heroFlowerJump_fall"].layer = 1;
		} else {
			animation["act_heroFlowerJump"].layer = 0;
			animation["act_heroFlowerJump_fall"].layer = 0;
		}
		
		if (isGrabed){
			animation["act_heroGrabIdle"].layer = 2;
			animation["act_heroGrabMove"].layer = 2;
		} else {
			animation["act_heroGrabIdle"].layer = 0;
			animation["act_heroGrabMove"].layer = 0;
		}
		
		// While rolling, setAnimation assigns these layers itself.
		if (isRolling){
			
		} else {
			animation["act_heroRoll_roll"].layer = 0;
			animation["act_heroRoll_ready"].layer = 0;
		}
		
		if (isHurting){
			// 20 is the highest layer used here, above the catched (12) and throw (13) overlays.
			animation["act_heroHurt"].layer = 20;
		} else {
			animation["act_heroHurt"].layer = 0;
		}
		
		if (!isGroveled){
			grovelState = -1;
		}
		
		if (!isGrabed){
			grabState = -1;
		}
	    
		if (isSlip){
			animation["act_heroSlip"].layer = 11;
		} else {
			animation["act_heroSlip"].layer = 0;
		}

	}
	
	/// <summary>
	/// LateUpdate runs after all Update calls, so the controller's flags for this frame are read.
	/// The check must come first so setAnimation uses them.
	/// </summary>
	void LateUpdate ()
	{
		checkPlayerState ();
		setAnimation ();	
	}
	
	void setPatEff(){
		
	}
	
	/// <summary>
	/// Clearing the reference lets the next pat spawn a fresh effect.
	/// </summary>
	void resetPatEff(){
		Destroy(PatEffect);	
		PatEffect = null;
	}
	
	
	
}
