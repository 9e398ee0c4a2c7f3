// Stand-in for the host engine's UnityEngine.Sprite: a named picture asset with no pixels.
namespace UnityEngine
{
	public class Sprite : Object
	{
	}
}
