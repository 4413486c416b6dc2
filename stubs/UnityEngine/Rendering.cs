// Engine stand-in: rendering values (nothing is drawn): Renderer, Material, Texture, Camera, Light, GUITexture, GUIText, TextMesh, ParticleEmitter (Unity is not on these machines).
namespace UnityEngine
{
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Renderer : Component { }
	public class Camera : Behaviour { }
	public class Light : Behaviour { }
	public class GUITexture : Behaviour { }
	public class GUIText : Behaviour { }
	public class ParticleEmitter : Component { }
}
