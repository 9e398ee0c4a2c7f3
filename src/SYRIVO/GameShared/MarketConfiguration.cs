using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Class that contains the information about all the available markets in the game
    /// </summary>
    [System.Serializable]
    public class MarketConfiguration
    {
        /// <summary>
        /// Contains all the areas in the game
        /// </summary>
        public List<Area> Areas;

        /// <summary>
        /// Contains the prices to buy the main market indexed by the number
        /// of purchased markets
        /// </summary>
        public List<long> PurchasePrices;
    }
}
