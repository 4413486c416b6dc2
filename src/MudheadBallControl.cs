/*
 * Moves a projectile along x at a speed the spawner supplies, and removes it on timeout or impact.
 * The spawner must call setSpeed and setLifeTime through SendMessage. Until then it stands still
 * and is never timed out.
 */
using UnityEngine;

public class MudheadBallControl : MonoBehaviour {
	private float moveSpeed;
	public AudioClip audioClipDestroyBall;
	private CharacterController controller;
	public float volumeDestroyBall = 1f;
	// Use this for initialization
	void Start () {
		controller = GetComponent<CharacterController>();
		// Without a CharacterController, Move cannot run, so the object disables and removes
		// itself at once.
		if(!controller){
			enabled = false;
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(GameState.isPause())
			return;
		// Moves along x only, with no gravity, so the ball flies level at the height where it
		// spawned.
		controller.Move(new Vector3(moveSpeed*Time.deltaTime,0,0));
	}
	
	void setSpeed (float speed) {
		moveSpeed = speed;
	}
	
	void setLifeTime (float lifeTime) {
		// Destroy and the delayed sound use the same delay, so the sound plays as the ball
		// disappears.
		Destroy(gameObject,lifeTime);
		Invoke("destroySound",lifeTime);
	}

	void destroySound ()
	{
		NGUITools.PlaySound(audioClipDestroyBall,volumeDestroyBall);
	}
	
	void OnControllerColliderHit (ControllerColliderHit _hit)
	{
		// Other enemies, including the one that fired the ball, do not stop it; any other hit
		// does.
		if(!_hit.gameObject.CompareTag("Enemy"))
		{
			Destroy(gameObject);
			NGUITools.PlaySound(audioClipDestroyBall,volumeDestroyBall);
		}
	}
	
	void OnTriggerEnter (Collider _collide)
	{
		if(_collide.gameObject.CompareTag("Player"))
		{
			Destroy(gameObject);
			NGUITools.PlaySound(audioClipDestroyBall,volumeDestroyBall);
		}
	}
}
