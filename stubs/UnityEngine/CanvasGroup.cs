// Stand-in for the host engine's UnityEngine.CanvasGroup: keeps the alpha and interactable state set for a UI subtree.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
	}
}
