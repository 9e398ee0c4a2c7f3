// Stand-in for the host engine's UnityEngine.UI.Text: a UI label that keeps its text.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}
}
