using System;
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// The players that compete with each other in one event.
    /// </summary>
    [Serializable]
    public class PvPGroup
    {
        public int eventId;
        public long groupId;
        public List<PvPPlayer> players;
    }
}
