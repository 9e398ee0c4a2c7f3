/*
 * Shows the hourly earnings gain of the next level as "+$X/h", set in OnStart and, unless frozen,
 * refreshed on each business update.
 */
using UnityEngine;
using TMPro;
using SYRIVO.GameShared;

public class BusinessEarningsUpgrade : BusinessUIComponent
{
    /// <summary>
    /// When set, the text keeps the value computed in OnStart and ignores later business updates.
    /// </summary>
    public bool UpdateOnlyOnStart;
    TextMeshProUGUI m_upgradedEarningsText;

    protected override void OnStart()
    {
        UpdateText();
    }

    protected override void OnBusinessUpdate()
    {
        if (!UpdateOnlyOnStart)
        {
            UpdateText();
        }
    }

    void UpdateText()
    {
        // The text component is looked up lazily and cached on first use.
        if (m_upgradedEarningsText == null)
        {
            m_upgradedEarningsText = GetComponent<TextMeshProUGUI>();
        }

        if (Data != null)
        {
            // Per-minute values are multiplied by 60 to get hourly amounts. An owned business
            // shows the upgrade gain at its current level; one with no Data shows the level-1
            // earnings it would start with.
            BigInt earningsPerHour = Economy.Model.EarningsPerMinuteUpgrade(Business, Data.Level)*60;
            m_upgradedEarningsText.text = "+" + Format.MoneyWithDollarSign(earningsPerHour) + "/h";
        }
        else
        {
            m_upgradedEarningsText.text = "+" + Format.MoneyWithDollarSign(Economy.Model.EarningsPerMinute(Business,1)*60) + "/h";
        }
    }
}
