// Engine stand-in: AudioSource, AudioClip and AudioListener; nothing is heard (Unity is not on these machines).
namespace UnityEngine
{
	public class AudioSource : Behaviour { }
}
