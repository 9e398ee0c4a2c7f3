using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// One spinner sector. Sector is Customer, Respin, Steal, Shield, Chance or Boost; Probability
    /// is its weight in the pick, and Value its reward amount.
    /// </summary>
    public class SpinnerDataRow : BaseRow
    {
        public string Sector;
        public int Probability;
        public long Value;

        public SpinnerDataRow()
        {
        }

        public SpinnerDataRow(string sector, int probability, long value)
        {
            Sector = sector;
            Probability = probability;
            Value = value;
        }
    }

    /// <summary>
    /// One reward of the Chance sector. Type is Cash (Value times the earnings), HardCurrency or
    /// InnovationTokens; rows are picked by Weight among those of the highest Level not above the
    /// player's level, so the rows must be sorted by Level.
    /// </summary>
    public class ChanceSectorDataRow : BaseRow, IConfigurationRowWithPlayerLevel
    {
        public string Type;
        public long Value;
        public int Level;
        public int Weight;

        public int GetLevel()
        {
            return Level;
        }

        public int GetWeight()
        {
            return Weight;
        }
    }

    /// <summary>
    /// A spinner: its sectors in wheel order and the rewards of its Chance sector.
    /// </summary>
    public class SpinnerConfiguration
    {
        public List<SpinnerDataRow> Data;
        public List<ChanceSectorDataRow> ChanceData;

        public SpinnerConfiguration()
        {
            Data = new List<SpinnerDataRow>();
            ChanceData = new List<ChanceSectorDataRow>();
        }
    }
}
