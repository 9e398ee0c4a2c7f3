using TMPro;
using UnityEngine;

/// <summary>
/// Debug popup listing the analytics events written this session. Its close button uses
/// ClosePopup.
/// </summary>
public class AnalyticsEventListPopup : MonoBehaviour
{
    public TextMeshProUGUI EventsText;

    void OnEnable()
    {
        EventsText.text = string.Join("\n", SingletonBehaviour<Analytics>.Instance.EventList);
    }
}
