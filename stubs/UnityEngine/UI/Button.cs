// Stand-in for the host engine's UnityEngine.UI.Selectable and Button: interactable state and the onClick event, which a click (or the caller) Invokes.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick { get; set; } = new UnityEvent();
	}
}
