// Stand-in for the Unity engine (UnityEngine): the few engine types the NGUI stand-in's members
// name (a camera, a texture, a 2D sprite). Nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object { }
	public class Sprite : Object { }
	public class Camera : Behaviour { }
}
