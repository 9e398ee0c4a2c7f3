using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

/// <summary>
/// Tells the player that an event's reward waits; its close button uses ClosePopup.
/// </summary>
public class PvPEventRewardPopup : MonoBehaviour
{
    public TextMeshProUGUI EventNameText;

    public void SetEvent(PvPEvent pvpEvent)
    {
        EventNameText.text = pvpEvent.name;
    }
}
