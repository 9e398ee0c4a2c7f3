using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A named reward. Cash is in whole money units (multiplied by 100 when given), RevenueMinutes
    /// gives that many minutes of the player's earnings, and Special holds ';'-separated extra
    /// reward names.
    /// </summary>
    public class RewardConfigurationRow : BaseRow
    {
        public string Name;
        public int Spins;
        public long Cash;
        public int RevenueMinutes;
        public long HardCurrency;
        public long Customers;
        public long InnovationTokens;
        public int MarketTokens;
        public string Special;

        public List<string> GetSpecialList()
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(Special))
            {
                foreach (string s in Special.Split(';'))
                {
                    if (s.Length > 0)
                    {
                        list.Add(s);
                    }
                }
            }
            return list;
        }
    }

    /// <summary>
    /// The rewards by name. The last one built also answers the static lookups, which read the
    /// loaded configuration without an engine.
    /// </summary>
    public class RewardConfiguration
    {
        private static RewardConfiguration s_loaded;

        public List<RewardConfigurationRow> Rewards;

        public RewardConfiguration(List<RewardConfigurationRow> rewards)
        {
            Rewards = rewards;
            s_loaded = this;
        }

        /// <summary>
        /// The reward with this name, or null.
        /// </summary>
        public RewardConfigurationRow FindReward(string name)
        {
            foreach (RewardConfigurationRow row in Rewards)
            {
                if (row.Name == name)
                {
                    return row;
                }
            }
            return null;
        }

        private static RewardConfigurationRow Find(string name)
        {
            return s_loaded == null ? null : s_loaded.FindReward(name);
        }

        public static int GetSpins(string name)
        {
            RewardConfigurationRow row = Find(name);
            return row == null ? 0 : row.Spins;
        }

        public static long GetHardCurrency(string name)
        {
            RewardConfigurationRow row = Find(name);
            return row == null ? 0 : row.HardCurrency;
        }

        public static long GetCash(string name)
        {
            RewardConfigurationRow row = Find(name);
            return row == null ? 0 : row.Cash;
        }
    }
}
