using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A leaderboard bracket: players within the top Percentage get the named rewards.
    /// </summary>
    public class LeaderboardBracketConfigurationRow : BaseRow
    {
        public int Percentage;
        public string GlobalRewardName;
        public string LocalRewardName;
    }

    /// <summary>
    /// The brackets, in ascending Percentage.
    /// </summary>
    public class LeaderboardBracketConfiguration
    {
        public List<LeaderboardBracketConfigurationRow> Configurations;

        public LeaderboardBracketConfiguration()
        {
            Configurations = new List<LeaderboardBracketConfigurationRow>();
        }
    }
}
