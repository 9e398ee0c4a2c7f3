using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A market the player owns. PurchaseOrder counts from 0 for the first market bought; Earnings
    /// is the market's earnings per minute.
    /// </summary>
    [Serializable]
    public class AreaData
    {
        public int Code;
        public int PurchaseOrder;
        public BigInt Earnings;
        /// <summary>
        /// The player's rank in this market when it was last fetched (client only).
        /// </summary>
        public int LastRanking;

        /// <summary>
        /// Lowest level among the market's businesses, 0 while one is not owned; -1 until
        /// EconomyModel computes it. Not saved.
        /// </summary>
        private int m_lowestBusinessLevel = -1;

        public AreaData(int code, int purchaseOrder)
        {
            Code = code;
            PurchaseOrder = purchaseOrder;
        }

        public int GetLowestBusinessLevel()
        {
            return m_lowestBusinessLevel;
        }

        public void SetLowestBusinessLevel(int level)
        {
            m_lowestBusinessLevel = level;
        }
    }
}
