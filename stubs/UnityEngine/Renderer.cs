// Stand-in for the host engine's UnityEngine.Renderer and SpriteRenderer: keep their material and sprite; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material material { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}
}
