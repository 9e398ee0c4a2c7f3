namespace SYRIVO.GameShared
{
    /// <summary>
    /// Debug output of the engine; the second form names the context the message comes from.
    /// </summary>
    public interface IDebugLog
    {
        void Log(string str);
        void Log(string context, string txt);
    }
}
