namespace SYRIVO.GameShared
{
    /// <summary>
    /// What a perk changes: revenue up, or the cash or customer cost of upgrades down.
    /// </summary>
    public enum PerkEffect
    {
        REVENUE,
        CASHDISCOUNT,
        CUSTOMERDISCOUNT,
    }
}
