namespace SYRIVO.GameShared
{
    /// <summary>
    /// What a PvP event counts: purchases and upgrades, earning rate gained, or customers stolen.
    /// </summary>
    public enum PvPEventType
    {
        BusinessUpgradesDone,
        EarningRateIncreased,
        CustomersStolen,
    }
}
