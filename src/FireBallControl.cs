/*
 * Moves a projectile sideways each frame through its CharacterController while keeping its y and z
 * fixed. On contact it destroys itself and plays a sound, and a Player-tagged object it hits is
 * sent DidInjury with 1. Its spawner sets the speed and lifetime through SendMessage, and the
 * lifetime schedules both its destruction and a sound.
 */
using UnityEngine;

public class FireBallControl : MonoBehaviour {
    Transform selfTf;

    private Vector3 shootSpeed = Vector3.right;
    //各种音效
    public AudioClip audioClipDestroyBall;
    public float volumeDestroyBall = 1.0f;

    private CharacterController controller;

	void Start () {
        selfTf = transform;
        controller = GetComponent<CharacterController>();
	}

    public void setSpeed(Vector3 speed)
    {
        shootSpeed = speed;
    }

    private void setLifeTime(float lifeTime){
        Destroy(this.gameObject, lifeTime);
        Invoke("destroySound", lifeTime);
    }

    void destroySound(){
		NGUITools.PlaySound(audioClipDestroyBall, volumeDestroyBall);
	}
	
	
    void Update()
    {
        if (GameState.isPause())
        {
            return;
        }

        // Move may shift the ball up or down, or in depth, on contact, so y and z are put back to
        // keep it on one horizontal line.
        Vector3 oriPosition = selfTf.position;
        controller.Move(shootSpeed * Time.deltaTime);

        selfTf.position = new Vector3(selfTf.position.x, oriPosition.y, oriPosition.z);
 
    }

    void OnControllerColliderHit(ControllerColliderHit _hit)
    {
        Destroy(this.gameObject);
        if (_hit.gameObject.CompareTag("Player"))
        {
            _hit.gameObject.SendMessage("DidInjury", 1, SendMessageOptions.DontRequireReceiver);
        }
		
		NGUITools.PlaySound(audioClipDestroyBall, volumeDestroyBall);
    }
}
