namespace SYRIVO.GameShared
{
    /// <summary>
    /// This structure contains information returned by the server to the client
    /// once more processed some specific operations.
    /// </summary>
    public class OperationInfo
    {
        /// <summary>
        /// The enum containing all the possible information that the server
        /// can pass to the client. This will be refactored when more options are needed
        /// </summary>
        public enum InfoFlag
        {
            /// <summary>
            /// Numeric values are part of the data sent to the client; keep them stable.
            /// </summary>
            NameOk = 0,
            NameInvalid = 1,
            NameAlreadyInUse = 2,
            RecentPurchases = 3,
        }

        /// <summary>Operation that generated this info</summary>
        public long Id;

        /// <summary>Contains the opcode for the info data</summary>
        public InfoFlag Flag;

        /// <summary>Information data supplied by the server</summary>
        public string Data;

        /// <summary>
        /// Constructor that initializes this structure with information and data
        /// </summary>
        /// <param name="id">Operation ID</param>
        /// <param name="flag">Flag that specifies what the info is about</param>
        /// <param name="data">Data relating to the flag</param>
        public OperationInfo(long id, InfoFlag flag, string data)
        {
            Id = id;
            Flag = flag;
            Data = data;
        }

        /// <summary>
        /// Constructor that initializes this structure with only flag
        /// </summary>
        public OperationInfo(long id, InfoFlag flag)
        {
            Id = id;
            Flag = flag;
            Data = null;
        }

        /// <summary>
        /// Empty constructor to be able to deserialize JSON
        /// </summary>
        public OperationInfo()
        {
        }
    }
}
