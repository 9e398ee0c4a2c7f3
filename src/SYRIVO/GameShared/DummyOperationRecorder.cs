namespace SYRIVO.GameShared
{
    /// <summary>
    /// Class used mostly in server to not record the operations
    /// </summary>
    public class DummyOperationRecorder : IOperationRecorder
    {
        /// <summary>
        /// Accepts operations and discards them, for contexts where nothing should be recorded.
        /// </summary>
        public DummyOperationRecorder()
        {
        }

        #region IOperationRecorder implementation

        public void Add(Operation op)
        {
        }

        #endregion
    }
}
