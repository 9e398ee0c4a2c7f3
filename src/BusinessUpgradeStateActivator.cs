/// <summary>
/// Shows or hides its targets from the business's ownership and upgrade state. Each enabled flag
/// names one state, and if the current state matches any enabled flag all targets are shown;
/// otherwise all are hidden. Owned states split on whether the next level is a major upgrade (a
/// level-up) or not. Business updates rerun the same check as economy updates.
/// </summary>
public class BusinessUpgradeStateActivator : BusinessStateActivator
{
    public bool OwnedAndCanUpgrade;
    public bool OwnedAndCannotUpgrade;
    public bool OwnedAndCanLevelUp;
    public bool OwnedAndCannotLevelUp;
    public bool NotOwnedCanPurchase;
    public bool NotOwnedCannotPurchase;
    public bool MaxLevel;
    public bool NotMaxLevel = true;

    protected override void OnEconomyUpdate()
    {
        int match = 0;

        if (OwnedAndCanUpgrade && Data != null && Economy.Model.CanUpgrade(Data) && !Economy.Model.BusinessLevels.IsMajorUpgrade(Data.Level + 1))
        {
            match++;
        }

        if (OwnedAndCannotUpgrade && Data != null && !Economy.Model.CanUpgrade(Data) && !Economy.Model.BusinessLevels.IsMajorUpgrade(Data.Level + 1))
        {
            match++;
        }

        if (OwnedAndCanLevelUp && Data != null && Economy.Model.CanUpgrade(Data) && Economy.Model.BusinessLevels.IsMajorUpgrade(Data.Level + 1))
        {
            match++;
        }

        if (OwnedAndCannotLevelUp && Data != null && !Economy.Model.CanUpgrade(Data) && Economy.Model.BusinessLevels.IsMajorUpgrade(Data.Level + 1))
        {
            match++;
        }

        if (NotOwnedCanPurchase && Data == null && Economy.Model.CanPurchase(Area, Business))
        {
            match++;
        }

        if (NotOwnedCannotPurchase && Data == null && !Economy.Model.CanPurchase(Area, Business))
        {
            match++;
        }

        // MaxLevel can match together with an owned flag; the count only needs to be above zero,
        // so extra matches change nothing.
        if (MaxLevel && Data != null && Data.Level == Economy.Model.MaxBusinessLevel(Business))
        {
            match++;
        }

        if (match == 0)
        {
            HideAll();
        }
        if (match > 0)
        {
            ShowAll();
        }
    }

    protected override void OnBusinessUpdate()
    {
        OnEconomyUpdate();
    }
}
