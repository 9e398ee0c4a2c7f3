namespace SYRIVO.GameShared
{
    /// <summary>
    /// Something that is stepped through time, in epoch seconds; the Engine is one.
    /// </summary>
    public interface ITimeHandler
    {
        bool StepTime(long timestamp);
        long EpochSeconds { get; }
    }
}
