using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Economy models of the businesses (indexed by Business.Model), their levels and the lookup
    /// tables indexed by market purchase order and business order.
    /// </summary>
    public class BusinessConfiguration
    {
        public List<BusinessEconomyConfiguration> Data;
        public BusinessLevels Levels;

        /// <summary>
        /// Earning percentage of a business.
        /// </summary>
        public BusinessLookupTable EarningMultiplier;
        /// <summary>
        /// Upgrade cash cost percentage of a business.
        /// </summary>
        public BusinessLookupTable UpgradeCostMultiplier;
        /// <summary>
        /// Purchase price of a business, in whole money units (the economy multiplies it by 100).
        /// </summary>
        public BusinessLookupTable PurchasePrice;

        public BusinessConfiguration()
        {
            Data = new List<BusinessEconomyConfiguration>();
        }

        /// <summary>
        /// Index in Data of the model with this name, or -1.
        /// </summary>
        public int GetModelIndex(string name)
        {
            for (int i = 0; i < Data.Count; i++)
            {
                if (Data[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// One economy model: row i holds the costs and earnings of level i + 1.
    /// </summary>
    public class BusinessEconomyConfiguration
    {
        public string Name;
        public List<BusinessEconomyRow> Data;

        public BusinessEconomyConfiguration(string name)
        {
            Name = name;
            Data = new List<BusinessEconomyRow>();
        }
    }
}
