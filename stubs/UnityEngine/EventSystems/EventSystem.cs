// Stand-in for the host engine's UnityEngine.EventSystems.EventSystem: the scene's input dispatcher; the last one enabled is current. No pointer input reaches it.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public int pixelDragThreshold = 10;

		public bool IsPointerOverGameObject() { return false; }

		void OnEnable() { current = this; }

		void OnDisable()
		{
			if (current == this)
				current = null;
		}
	}
}
