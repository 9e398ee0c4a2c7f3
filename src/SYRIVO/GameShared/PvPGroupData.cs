using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A player's score in a PvP event and when it last changed (epoch seconds).
    /// </summary>
    [Serializable]
    public class PvPGroupData
    {
        public long Value;
        public long Timestamp;
        public bool RewardClaimed;
    }
}
