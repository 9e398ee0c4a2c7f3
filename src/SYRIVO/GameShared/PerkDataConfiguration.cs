/*
 * Holds the perk table and the weight for each rarity used to pick perks at random. PerkModel
 * looks up a perk's weight by its Rarity, and Groups, Effects and Amount are parallel arrays that
 * are read index by index.
 */
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    public class PerkProbabilitiesConfiguration : BaseRow
    {
        public PerkRarity Rarity;
        public int Weight;
    }

    public class Perk : BaseRow
    {
        public int Id;
        public string Name;
        public PerkRarity Rarity;
        public string[] Groups;
        public PerkEffect[] Effects; 
        public int[] Amount;
        public string Icon;
    }

    public class PerkDataConfiguration
    {
        public List<PerkProbabilitiesConfiguration> PerkProbabilities;
        public List<Perk> Perks;

        public PerkDataConfiguration()
        {
            PerkProbabilities = new List<PerkProbabilitiesConfiguration>();
            Perks = new List<Perk>();
        }
    }
}
