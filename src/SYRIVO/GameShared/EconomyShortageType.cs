namespace SYRIVO.GameShared
{
    /// <summary>
    /// What an advisor's player lacks most.
    /// </summary>
    public enum EconomyShortageType
    {
        None,
    }
}
