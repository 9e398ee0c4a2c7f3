using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Seeded random source. The seed is read back after each draw and stored in the player data,
    /// so that client and server draw the same numbers.
    /// </summary>
    public interface IGameRandom
    {
        void SetSeed(int seed);
        int GetSeed();
        int Next();
        int Range(int min, int max);
        int DistributedProbability(List<int> probabilities);
        T PickRandomRow<T>(int playerLevel, List<T> rows);
    }
}
