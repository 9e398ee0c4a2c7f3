using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A member of a PvP group; data holds its PvPGroupData as JSON.
    /// </summary>
    [Serializable]
    public class PvPPlayer
    {
        public string playerId;
        public string name;
        public string data;

        public void SetData(PvPGroupData groupData)
        {
            data = JsonUtil.Encode(groupData);
        }
    }
}
