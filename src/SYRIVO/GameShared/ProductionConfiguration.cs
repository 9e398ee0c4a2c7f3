using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Structure to carry a CSV row for the businesses
    /// </summary>
    public class BusinessEconomyCsvRow: BaseRow
    {
        public long CustomersRequired;
        public string CashRequired;
        /// <summary>
        /// Example: EarnRate 50 with CycleTime 10 adds 50 every 10 seconds.
        /// </summary>
        public long EarnRate;
        public int CycleTime;
    }

    /// <summary>
    /// Structure to hold information about the cost of buying a business and
    /// how much money it brings in.
    /// </summary>
    [System.Serializable]
    public class BusinessEconomyRow
    {
        /// <summary>
        /// How many customers are required to open the business
        /// </summary>
        public long CustomersRequired;

        /// <summary>
        /// The money required to buy the business
        /// </summary>
        public BigInt CashRequired;

        /// <summary>
        /// Each <c>CycleTime</c> seconds will try and add <c>EarnRate</c> money
        /// </summary>
        public long EarnRate;

        /// <summary>
        /// The amount of seconds to simulate a cash increase
        /// </summary>
        public int CycleTime;

        public BusinessEconomyRow(long customers, BigInt cash, long earn, int cycle)
        {
            CustomersRequired = customers;
            CashRequired = cash;
            EarnRate = earn;
            CycleTime = cycle;
        }

        public BusinessEconomyRow()
        {
        }
    }
}
