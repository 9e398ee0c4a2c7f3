using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A business the player owns. Key is the business key (Key.Create), LastProduction the epoch
    /// second up to which its earnings have been paid.
    /// </summary>
    [Serializable]
    public class BusinessData
    {
        public int Key;
        public string Name;
        public int Level;
        public int MarketCode;
        public long LastProduction;

        /// <summary>
        /// For deserialization.
        /// </summary>
        public BusinessData()
        {
        }

        public BusinessData(int marketCode, string name, int level, long lastProduction, int key)
        {
            MarketCode = marketCode;
            Name = name;
            Level = level;
            LastProduction = lastProduction;
            Key = key;
        }

        public BusinessData(BusinessData b)
        {
            Key = b.Key;
            Name = b.Name;
            Level = b.Level;
            MarketCode = b.MarketCode;
            LastProduction = b.LastProduction;
        }
    }
}
