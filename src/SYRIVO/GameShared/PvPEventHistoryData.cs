using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// An event the player joined and the group it was put in.
    /// </summary>
    [Serializable]
    public class PvPEventHistoryData
    {
        public int EventId;
        public long GroupId;
    }
}
