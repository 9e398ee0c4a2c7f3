/// <summary>
/// Holds one named initialization step's timing. The two-argument constructor records a step that
/// has started but not ended, and the three-argument one records a finished step with its elapsed
/// time.
/// </summary>
public class InitializationProgressEvent
{
    public string Id;
    public float StartTime;
    public float ElapsedTime;
    public bool Ended;

    public InitializationProgressEvent()
    {

    }

    public InitializationProgressEvent(string id, float start)
    {
        Id = id;
        StartTime = start;
        Ended = false;
    }

    public InitializationProgressEvent(string id, float start, float elapsed)
    {
        Id = id;
        StartTime = start;
        ElapsedTime = elapsed;
        Ended = true;
    }
}
