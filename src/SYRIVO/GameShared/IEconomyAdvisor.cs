namespace SYRIVO.GameShared
{
    /// <summary>
    /// Suggests the next economy action for a simulated player; GetAdvice returns null when there
    /// is nothing to do.
    /// </summary>
    public interface IEconomyAdvisor
    {
        EconomyAdvice GetAdvice();
        EconomyShortageType GetShortageType();
    }
}
