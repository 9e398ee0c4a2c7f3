namespace SYRIVO.GameShared
{
    /// <summary>
    /// Where a task comes from: the daily easy or hard refill, or the tutorial.
    /// </summary>
    public enum TaskCategory
    {
        ScheduledEasy,
        ScheduledHard,
        Tutorial,
    }
}
