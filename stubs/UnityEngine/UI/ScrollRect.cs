// Stand-in for the host engine's UnityEngine.UI.ScrollRect: keeps its scroll position (1 is the top); nothing scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public float verticalNormalizedPosition { get; set; } = 1f;
	}
}
