// Stand-in for TextMesh Pro's TMPro.TMP_InputField: an input box that keeps the text typed (or set) in it.
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable
	{
		public string text { get; set; } = "";
	}
}
