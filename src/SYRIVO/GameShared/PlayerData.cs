using System;
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Everything saved about one player, locally as JSON and on the server. Cash and Earnings are
    /// fields, because callers change them in place (Player.Cash.Add). Money is in cents; Earnings
    /// is per minute.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public string UID;
        public string Name;
        public string AvatarData;
        public string Locale;

        public BigInt Cash;
        public BigInt Earnings;
        public long Customers;
        public int Spins;
        public int Shields;
        public long HardCurrencyFree;
        public long HardCurrencyPaid;
        public long CumulativeHardCurrencyFree;
        public long CumulativeHardCurrencyPaid;
        public long CumulativeStolenCustomers;
        public long CumulativeLostCustomers;
        public long InnovationTokens;
        public int MarketPurchaseTokens;
        public int Level;

        public List<BusinessData> Businesses;
        public List<AreaData> Markets;
        public List<PerkData> Perks;

        /// <summary>
        /// Bit set of PlayerFlags and the other numbered flags.
        /// </summary>
        public long Flags;

        /// <summary>
        /// Epoch seconds of the last engine step.
        /// </summary>
        public long LastActive;
        public long LastSpinsRewarded;
        public int SpinSeed;
        public int PerkSeed;
        public int MapDropSeed;
        public int ScheduleTaskSeed;

        public string SpinnerConfiguration;
        public List<int> SpinnerJackpotSectors;
        public bool SpinnerBoostActive;
        /// <summary>
        /// Epoch seconds when the doubler was bought; 0 when none is active.
        /// </summary>
        public long SpinnerDoublerActivated;
        public int SpinsWithoutJackpot;

        public StealingStatus StealStatus;
        public List<StealTarget> StealTargets;
        public List<StealAttempt> StealAttempts;
        public long StealAttemptsRead;

        public int MapDropCurrentId;
        public long MapDropNextAvailableAt;

        /// <summary>
        /// Running tasks as TaskData strings ("Id;v0;v1...").
        /// </summary>
        public List<string> TaskData;
        public long LastScheduledEasyTaskUpdate;
        public long LastScheduledHardTaskUpdate;

        public string TutorialKeyCompleted;
        public string TutorialStepRunning;

        public List<Purchase> RecentPurchases;

        // Client only
        public bool ServerAuthority;
        public int Sessions;
        public bool CheatsUsed;
        public int LastGlobalRanking;
        public long LeaderboardClaimedReset;
        public long LastMessageRead;
        public long LastNewsSeen;
        public bool FacebookLoginRewardGiven;
        public List<PvPEventHistoryData> PvPEventsHistory;
        public int LastLevelClaimed;

        /// <summary>
        /// For deserialization; Validate fills in what is missing.
        /// </summary>
        public PlayerData()
        {
        }

        /// <summary>
        /// A new player: level 1, full spins, nothing owned.
        /// </summary>
        public PlayerData(GameConfigurationRow config)
        {
            Name = string.Empty;
            Level = 1;
            Spins = config.SpinMax;
            Validate();
        }

        public long HardCurrency
        {
            get { return HardCurrencyFree + HardCurrencyPaid; }
        }

        /// <summary>
        /// Gives a loaded save the lists it lacks, and the unknown country when it has none (the
        /// leaderboards key the local board by it).
        /// </summary>
        public void Validate()
        {
            if (Name == null) Name = string.Empty;
            if (Locale == null) Locale = "unknown";
            if (Businesses == null) Businesses = new List<BusinessData>();
            if (Markets == null) Markets = new List<AreaData>();
            if (Perks == null) Perks = new List<PerkData>();
            if (SpinnerJackpotSectors == null) SpinnerJackpotSectors = new List<int>();
            if (StealAttempts == null) StealAttempts = new List<StealAttempt>();
            if (TaskData == null) TaskData = new List<string>();
            if (RecentPurchases == null) RecentPurchases = new List<Purchase>();
            if (PvPEventsHistory == null) PvPEventsHistory = new List<PvPEventHistoryData>();
        }

        /// <summary>
        /// The owned market with this code, or null.
        /// </summary>
        public AreaData GetAreaData(int code)
        {
            foreach (AreaData area in Markets)
            {
                if (area.Code == code)
                {
                    return area;
                }
            }
            return null;
        }

        public AreaData GetAreaData(Area area)
        {
            return GetAreaData(area.Code);
        }

        public bool IsMarketOwned(int code)
        {
            return GetAreaData(code) != null;
        }

        public bool IsFlagSet(long flag)
        {
            return (Flags & flag) != 0;
        }

        public void SetFlag(long flag)
        {
            Flags |= flag;
        }
    }
}
