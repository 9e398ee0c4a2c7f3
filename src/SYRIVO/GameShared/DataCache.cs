using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Per-business results that are costly to compute, kept until what they depend on changes:
    /// the perk multipliers (percentages by business key) are cleared when a perk changes.
    /// </summary>
    public class DataCache
    {
        public class Table
        {
            private Dictionary<int, int> m_values = new Dictionary<int, int>();

            public bool Contains(int key)
            {
                return m_values.ContainsKey(key);
            }

            public int Get(int key)
            {
                return m_values[key];
            }

            public void Set(int key, int value)
            {
                m_values[key] = value;
            }
        }

        public DataCache()
        {
            ClearPerkCache();
        }

        public Table PerkRevenueMultiplier { get; private set; }
        public Table PerkCashDiscount { get; private set; }
        public Table PerkCustomerDiscount { get; private set; }

        public void ClearPerkCache()
        {
            PerkRevenueMultiplier = new Table();
            PerkCashDiscount = new Table();
            PerkCustomerDiscount = new Table();
        }
    }
}
