using UnityEngine;

/// <summary>
/// Add To a Trigger With BoxCollider.
/// Activates Enemies when the Player enters.
/// </summary>
public class ActiveEnemyTrigger : MonoBehaviour {

    private void OnTriggerEnter(Collider _other)
    {
        if (_other.tag == "Player")
        {
            SendMessageUpwards("ActiveEnemyTrigger", SendMessageOptions.DontRequireReceiver);
            // Disabling the collider makes this trigger fire only once.
            GetComponent<BoxCollider>().enabled = false;
        }
    }
}
