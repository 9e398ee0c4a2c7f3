using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

/// <summary>
/// Tells the player that an ended event's reward waits; Claim gives it and shows what the rank
/// earned. Its close button uses ClosePopup.
/// </summary>
public class PvPEventRewardPopup : MonoBehaviour
{
    public TextMeshProUGUI EventNameText;
    // Hidden until the reward is claimed.
    public PvPEventClaimPopup ClaimPanel;

    private PvPEvent m_event;

    public void SetEvent(PvPEvent pvpEvent)
    {
        m_event = pvpEvent;
        EventNameText.text = pvpEvent.name;
    }

    /// <summary>
    /// The claim button.
    /// </summary>
    public void Claim()
    {
        int rank = Economy.PvPEvents.GetRank(m_event.id);
        PvPEventRewardRow reward = Economy.PvPEvents.ClaimReward(m_event.id);
        if (reward != null)
        {
            ClaimPanel.gameObject.SetActive(true);
            ClaimPanel.Refresh(rank, reward.InnovationTokens, reward.Customers, reward.HardCurrency);
        }
    }
}
