/*
 * F4 and F5 send messages to this object's components, and nothing happens if no component
 * receives them.
 */
using UnityEngine;

public class SendMessageTool : MonoBehaviour
{
	void Update()
	{
		if( Input.GetKeyDown( KeyCode.F4 ) ) SendMessage( "RecieveAIMsgActionJumpDown", SendMessageOptions.DontRequireReceiver );
		if( Input.GetKeyDown( KeyCode.F5 ) ) SendMessage( "ReturnToCarHead", SendMessageOptions.DontRequireReceiver );
	}
}
