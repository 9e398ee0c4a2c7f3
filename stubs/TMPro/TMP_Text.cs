// Stand-in for TextMesh Pro's TMPro.TMP_Text and TextMeshProUGUI: UI text components that keep the text and colour set; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		public string text { get; set; } = "";

		public void SetText(string text) { this.text = text; }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
