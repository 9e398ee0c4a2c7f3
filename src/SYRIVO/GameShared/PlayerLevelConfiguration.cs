using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A player level, reached when the earnings reach RevenueRequired; Reward names the
    /// RewardConfigurationRow given for reaching it.
    /// </summary>
    public class PlayerLevelConfigurationRow : BaseRow
    {
        public int Level;
        public BigInt RevenueRequired;
        public string Reward;
    }

    /// <summary>
    /// The player levels, sorted by Level.
    /// </summary>
    public class PlayerLevelConfiguration
    {
        public List<PlayerLevelConfigurationRow> Levels;

        public PlayerLevelConfiguration()
        {
            Levels = new List<PlayerLevelConfigurationRow>();
        }
    }
}
