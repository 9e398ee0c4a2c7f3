// Stand-in for the host engine's UnityEngine.UI.Image: a UI picture that keeps its sprite and fill amount (0 to 1).
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		float m_fillAmount = 1f;

		public Sprite sprite { get; set; }
		public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
	}
}
