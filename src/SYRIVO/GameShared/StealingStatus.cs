namespace SYRIVO.GameShared
{
    /// <summary>
    /// Steal flow state: a steal sector sets Targeting, finding targets sets Selecting, and a
    /// steal ends it.
    /// </summary>
    public enum StealingStatus
    {
        None,
        Targeting,
        Selecting,
    }
}
