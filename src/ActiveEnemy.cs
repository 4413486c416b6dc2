using UnityEngine;

/// <summary>
/// Add To Enemy.
/// Say goodbye to non-visible Enemy.
/// </summary>
public class ActiveEnemy : MonoBehaviour {

    private void OnBecameInvisible()
    {
        // The message goes to this object and each of its parents.
        SendMessageUpwards("SetActive", false, SendMessageOptions.DontRequireReceiver);
    }

    private void OnBecameVisible()
    {
        SendMessageUpwards("SetActive", true, SendMessageOptions.DontRequireReceiver);
    }
}
