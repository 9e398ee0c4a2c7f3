// Stand-in for the host engine's UnityEngine.UI.Graphic: a UI element's colour and material, kept as set; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}
}
