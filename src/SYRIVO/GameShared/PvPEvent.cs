using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A PvP event as the server sends it; it runs from start (included) to end, in epoch
    /// seconds.
    /// </summary>
    [Serializable]
    public class PvPEvent
    {
        public int id;
        public string name;
        public PvPEventType type;
        public long start;
        public long end;
        public int groupSize;
    }
}
