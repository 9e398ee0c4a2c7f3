using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A perk the player owns; a new one starts at level 1.
    /// </summary>
    [Serializable]
    public class PerkData
    {
        public int Id;
        public int Level;

        public PerkData(int id)
        {
            Id = id;
            Level = 1;
        }
    }
}
