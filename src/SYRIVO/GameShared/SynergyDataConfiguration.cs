/*
 * Synergy settings: one row of bonus factors and a list of synergy rows. Each row ties a group
 * number and a type to business ids, plus a Bonus table indexed by summed business levels. The
 * constructor keeps both members non-null for SynergyModel to read.
 */
using System.Collections.Generic;



namespace SYRIVO.GameShared
{
    public class SynergyDataConfiguration
    {
        public SynergyConfigurationRow      Configuration;
        public List<SynergyListRow>         Synergies;
        

        public SynergyDataConfiguration()
        {
            Synergies = new List<SynergyListRow>();
            Configuration = new SynergyConfigurationRow();
        }
    }


    public class SynergyConfigurationRow : BaseRow
    {
        public int BonusPerStrategic;
        public int BonusPerCombination;
    }


    public class SynergyListRow : BaseRow
    {
        public int              Group;
        public string           Type;
        public List<int>        BusinessList;
        public string           Name;
        public List<int>        Bonus;
    }
}
