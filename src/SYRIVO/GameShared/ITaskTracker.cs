namespace SYRIVO.GameShared
{
    /// <summary>
    /// A running task as the task list shows it: its configuration, saved data and progress.
    /// </summary>
    public interface ITaskTracker
    {
        TaskConfiguration Config { get; }
        TaskData Data { get; }
        long Value { get; }
        long GetMaxValue();
        bool IsComplete();
        void ClaimReward();
    }
}
