// Engine stand-in: legacy Animation, AnimationState, AnimationClip and AnimationEvent (Unity is not on these machines).
namespace UnityEngine
{
	public class Animation : Behaviour { }
}
