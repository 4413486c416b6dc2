// Engine stand-in: colliders, CharacterController, Rigidbody and Physics as plain axis-aligned boxes (Unity is not on these machines).
namespace UnityEngine
{
	public class Collider : Component { }
	public class Rigidbody : Component { }
}
