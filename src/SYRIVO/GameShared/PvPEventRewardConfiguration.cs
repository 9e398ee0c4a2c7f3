using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// What a PvP event's group rank (1 is the winner) earns.
    /// </summary>
    public class PvPEventRewardRow : BaseRow
    {
        public int Rank;
        public int InnovationTokens;
        public int Customers;
        public int HardCurrency;
    }

    /// <summary>
    /// The PvP event rewards, by Rank.
    /// </summary>
    public class PvPEventRewardConfiguration
    {
        public List<PvPEventRewardRow> Rewards;

        public PvPEventRewardConfiguration()
        {
            Rewards = new List<PvPEventRewardRow>();
        }
    }
}
