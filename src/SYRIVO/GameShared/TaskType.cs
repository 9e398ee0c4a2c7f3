namespace SYRIVO.GameShared
{
    /// <summary>
    /// The goal of a task; X and Y of its configuration are the numbers in the name.
    /// </summary>
    public enum TaskType
    {
        UpgradeBusiness_X_Times,
        Get_X_Customers,
        LevelUpBusinessTo_X,
        PurchaseBusiness_X,
        IncreaseEarnRateTo_X,
        Upgrade_X_BusinessesToLevel_Y,
        UpgradeBusiness_B_X_Times,
        CollectJackpot_X_Times,
        Steal_X_Customers,
    }
}
