namespace SYRIVO.GameShared
{
    /// <summary>
    /// Bits of PlayerData.Flags that have names. Other bits in use: 1 map drops, 2 news ticker,
    /// 8 spinner doubler, 32 notifications asked, 256 spinner tab, 512 first chance sector, 1024
    /// first jackpot.
    /// </summary>
    public static class PlayerFlags
    {
        public const long UseHardCurrency = 4L;
        public const long SpinnerJackpotActive = 16L;
        public const long StealTargetShieldFound = 128L;
        public const long StrategicTipGiven = 2048L;
        /// <summary>
        /// The daily tasks bit, which the tutorial's last step sets once its initial task is done.
        /// </summary>
        public const long InitialTaskComplete = 64L;
        public const long UpgradesBadgeCleared = 8192L;
        public const long MarketUnlockTutorialSeen = 16384L;
    }
}
