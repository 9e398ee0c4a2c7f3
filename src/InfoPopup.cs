using TMPro;
using UnityEngine;

/// <summary>
/// A popup with one line of information; its close button uses ClosePopup.
/// </summary>
public class InfoPopup : MonoBehaviour
{
    public TextMeshProUGUI InfoText;
}
