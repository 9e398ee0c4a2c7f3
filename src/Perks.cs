using System.Collections.Generic;
using SYRIVO.GameShared;
using UnityEngine;

/// <summary>
/// The perks screen; its PerkButtons refer to it. Each of its PerkCards and PerkButtons shows the
/// configured perk of its place (the first card the first perk), refreshed from the player's perks
/// while the screen is open: when it opens and when a perk is added or raised, which also marks
/// that perk's button.
/// </summary>
public class Perks : MonoBehaviour
{
    private readonly List<PerkData> m_updated = new List<PerkData>();
    private bool m_refresh;

    void Awake()
    {
        GameProgress.OnIndustryPerkUpdated += PerkUpdated;
    }

    void OnDestroy()
    {
        GameProgress.OnIndustryPerkUpdated -= PerkUpdated;
    }

    void OnEnable()
    {
        m_refresh = true;
    }

    void PerkUpdated(PerkData perk)
    {
        m_updated.Add(perk);
        m_refresh = true;
    }

    /// <summary>
    /// Refreshes in Update, once the cards and buttons of the opened screen are enabled.
    /// </summary>
    void Update()
    {
        if (!m_refresh)
        {
            return;
        }
        m_refresh = false;

        List<Perk> perks = Economy.Perk.PerkConfiguration.Perks;
        PerkCard[] cards = GetComponentsInChildren<PerkCard>();
        PerkButton[] buttons = GetComponentsInChildren<PerkButton>();
        for (int i = 0; i < perks.Count; i++)
        {
            if (i < cards.Length)
            {
                cards[i].PerkConfig = perks[i];
                cards[i].RefreshData();
            }
            if (i < buttons.Length)
            {
                buttons[i].PerkConfig = perks[i];
                buttons[i].Refresh();
                foreach (PerkData perk in m_updated)
                {
                    if (perk.Id == perks[i].Id)
                    {
                        buttons[i].SetModified(true, perk);
                    }
                }
            }
        }
        m_updated.Clear();
    }
}
