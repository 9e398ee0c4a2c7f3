using System;

namespace SYRIVO.GameShared
{
	/// <summary>
	/// This class holds information about a long-running game operation such as 
	/// stepping time for example to more advanced operations like buying new businesses.
	/// Those operations should be processed by the server to verify the correctness of the
	/// final user score each week.
	/// </summary>
	#region Operation
	public class Operation
	{
        /// <summary>
        /// Numeric values are stored in recorded operations; changing them breaks replay of
        /// existing data.
        /// </summary>
        public enum OperationType
        {
            PurchaseBusiness = 0,
            UpgradeBusiness = 1,
            PurchaseMarket = 2,
            Spin = 3,
            SpinCheatUsed = 4,
            StealRequest = 5,
            StealResult = 6,
            PurchaseSpinnerRefill = 7,
            AcknowledgeStealAttempts = 8,
            CollectMapDrop = 9,
            StepTime = 10,
            PurchasePerk = 11,
            Tutorial = 12,
            ClaimFacebookReward = 13,
            Task = 14,
            SetAttribute = 15,
            IAPPurchase = 16,
            PurchaseSpinnerDoubler = 17,
        }

        /// <summary>
        /// Values of Parameter1 for SetAttribute operations.
        /// </summary>
        public const int Attribute_Name = 1;
        public const int Attribute_Flag = 2;
        public const int Attribute_Avatar = 3;

        /// <summary>
        /// Values of Parameter1 for IAPPurchase operations.
        /// </summary>
        public const int Iap_Purchase = 1;
        public const int Iap_Consume = 2;

        public OperationType Type;
        public long Id;

        public long Parameter1;
        public long Parameter2;
        public long Timestamp;
        public string Data;

        /// <summary>
        /// A static counter shared by every Operation in the process and starting at 0, so the
        /// first Id is 1.
        /// </summary>
        static long m_lastOperationId = 0;

        /// <summary>
        /// Private constructor with no parameters, for deserialization only.
        /// </summary>
        private Operation()
        {
        }

        /// <summary>
        /// Initalizes an Operation with Timestamp and Type variables.
        /// Parameters are optional
        /// </summary>
        public Operation(long timestamp, OperationType type, long p1, long p2, string data)
        {
            Id = GetNewOperationId();
            Timestamp = timestamp;
            Type = type;
            Parameter1 = p1;
            Parameter2 = p2;
            Data = data;
        }

        /// <summary>
        /// Returns a unique id for a new operation
        /// </summary>
        public static long GetNewOperationId()
        {
            return ++m_lastOperationId;
        }

        public static long GetCurrentOperationId()
        {
            return m_lastOperationId;
        }
	}
	#endregion
}
