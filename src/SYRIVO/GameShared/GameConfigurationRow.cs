namespace SYRIVO.GameShared
{
    /// <summary>
    /// The game's global settings, one row. The ';'-separated lists are kept as strings and split
    /// by their readers.
    /// </summary>
    public class GameConfigurationRow : BaseRow
    {
        public string HurryHardCurrencyTimeTiers;
        public string HurryHardCurrencyCosts;
        public string CompensateCashHardCurrencyTimeTiers;
        public string CompensateCashHardCurrencyCosts;

        /// <summary>
        /// Percentage that customer costs grow with each market purchased, e.g. 150.
        /// </summary>
        public int CustomerCostMultiplierPercentagePerMarket;

        /// <summary>
        /// Cron expressions for the scheduled task refills.
        /// </summary>
        public string DailyEasyTaskSchedule;
        public string DailyHardTaskSchedule;
        public int DailyEasyTasks;
        public int DailyHardTasks;

        public long DoublerCashCostInEarningMinutes;
        /// <summary>
        /// Seconds that a doubler stays active.
        /// </summary>
        public long DoublerDuration;
        public long DoublerHardCurrencyCost;

        /// <summary>
        /// Seconds between map drops.
        /// </summary>
        public int MapDropMinInterval;
        public int MapDropMaxInterval;

        public int MaxShields;
        public long MaxShieldsReplacementCustomers;

        public long PerkHardCurrencyCost;
        public int PerkMaxLevel;
        public long PerkTokenCost;

        public long RefillSpinsHardCurrencyCost;

        public int SpinMax;
        public int SpinRewardAmount;
        public int SpinRewardIntervalMinutes;

        public long StealConsolationPrize;

        /// <summary>
        /// Seconds between leaderboard fetches that are not forced.
        /// </summary>
        public long LeaderboardFetchCooldown;
        /// <summary>
        /// A pause longer than this many seconds starts a new session.
        /// </summary>
        public long SecondsPausedBeforeReload;
    }
}
