// Stand-in for the host engine's UnityEngine.EventSystems.PointerEventData: what a pointer event carries to its handler.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}
}
