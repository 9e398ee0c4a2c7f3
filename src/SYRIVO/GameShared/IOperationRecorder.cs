namespace SYRIVO.GameShared
{
    /// <summary>
    /// Receives every operation the engine records, so that it can be sent to the server.
    /// </summary>
    public interface IOperationRecorder
    {
        void Add(Operation op);
    }
}
