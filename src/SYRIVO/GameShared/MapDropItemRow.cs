/*
 * One row of the map drop table. Through IConfigurationRowWithPlayerLevel, Chance serves as the
 * row's weight and Level as its player level when MapDropModel's random picker chooses a row, and
 * SecondsOfCash or Spins decides what the drop pays out.
 */
namespace SYRIVO.GameShared
{
    public class MapDropItemRow : BaseRow, IConfigurationRowWithPlayerLevel
    {
        public int Id;
        public string Prefab;
        public int Chance;
        public int SecondsOfCash;
        public int Spins;
        public int Level;

        public MapDropItemRow()
        {
        }

        public MapDropItemRow(int id, string prefab, int chance, int seconds, int spins, int level)
        {
            Id = id;
            Prefab = prefab;
            Chance = chance;
            SecondsOfCash = seconds;
            Spins = spins;
            Level = level;
        }

        public int GetLevel()
        {
            return Level;
        }

        public int GetWeight()
        {
            return Chance;
        }
    }
}
