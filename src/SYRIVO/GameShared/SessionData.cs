/*
 * Counters for one play session, updated through the analytics handler's Session object;
 * MapDropModel, for example, increments MapDropsPicked and adds collected cash to CashGainedOther.
 * Cash totals are BigInt so they can go beyond the range of long, while the TimeSpent fields are
 * floats.
 */
namespace SYRIVO.GameShared
{
    /// <summary>
    /// Statistics gathered during a single play session
    /// </summary>
    public class SessionData
    {
        /// <summary>
        /// The BigInt fields have no initializer here, so they stay null until whoever creates the
        /// session assigns them.
        /// </summary>
        public BigInt CashSpent;
        public long CustomersSpent;
        public long CustomersStolen;
        public long SpinsSpent;
        public int DoublerActivatedWithHardCurrency;
        public int DoublerActivatedWithSoftCurrency;
        public int MapDropsPicked;
        public int BusinessUpgrades;
        public int BusinessLevelUps;
        public int BusinessPurchases;
        public long CustomersGainedSpin;
        public long CustomersGainedSteal;
        public long CustomersGainedOther;
        public BigInt CashGainedPassive;
        public BigInt CashGainedSpin;
        public BigInt CashGainedOther;
        public int HardCurrencyGainedPurchased;
        public int HardCurrencyGainedOther;
        public long HardCurrencySpentPurchased;
        public long HardCurrencySpentOther;
        public int AdsWatched;
        public int SmallTasksCompleted;
        public int BigTasksCompleted;
        public float TimeSpentSpinner;
        public float TimeSpentMap;
        public float TimeSpentMarket;
        public float TimeSpentDetailedBusinessView;
        public float TimeSpentMainMenu;
        public float TimeSpentLeaderBoard;
        public float TimeSpentShop;
        public int GlobalLeaderboardStartRank;
        public int LocalLeaderboardStartRank;
        public int FriendsLeaderboardStartRank;
    }
}
