/*
 * Shows a NotificationBar message with the added hourly revenue whenever an update finds the major
 * level higher than at the previous update.
 */
using UnityEngine;
using SYRIVO.GameShared;

[RequireComponent(typeof(NotificationBar))]
public class BusinessLevelUpNotification : BusinessUIComponent
{
    private int m_previousLevel = -1;

    protected override void OnBusinessUpdate()
    {
        // -1 means no level is recorded yet, so the first update after start only records the
        // level.
        if (m_previousLevel != -1 && Data != null)
        {
            if (Economy.Model.BusinessLevels.GetMajorLevel(Data.Level) > Economy.Model.BusinessLevels.GetMajorLevel(m_previousLevel))
            {
                // The revenue is the model's per-minute upgrade gain for the level just below the
                // current one, times 60.
                BigInt revenue = (Economy.Model.EarningsPerMinuteUpgrade(Business, Data.Level - 1) * (BigInt)60);
                GetComponent<NotificationBar>().ShowNotification("+" + Format.Money(revenue) + "/h revenue!");
            }
        }

        if (Data != null)
        {
            m_previousLevel = Data.Level;
        }
    }

    protected override void OnStart()
    {
        m_previousLevel = -1;
    }
}
