///  Area is the basic component that the game is made of. Think about it as a venue where
///  different businesses can operate.

using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYRIVO.GameShared
{
    [Serializable]
    public class Area
    {
        public string Name;
        public int Code;

        public long CashCost;

        public int MapIndex;
        public List<Business> Businesses;
        public List<int> LandConnections;
        public List<int> SeaConnections;

        public CostCache CostCache;

        /// <summary>
        /// Connections arrive as strings of area codes separated by ';'. Empty segments are
        /// skipped, so "3;5;" gives [3, 5], and a null or empty string gives an empty list. A
        /// non-numeric segment makes int.Parse throw.
        /// </summary>
        public Area(string name, int code, long cashCost, int mapIndex,
            string landConnections, string seaConnections)
        {

            Name = name;
            Code = code;
            CashCost = cashCost;
            MapIndex = mapIndex;
            // Starts empty; the constructor adds no businesses.
            Businesses = new List<Business>();

            LandConnections = new List<int>();
            if (!string.IsNullOrEmpty(landConnections))
            {
                string[] codes = landConnections.Split(';');
                foreach (string c in codes)
                {
                    if (c.Length > 0)
                        LandConnections.Add(int.Parse(c));
                }
            }

            // Parsed the same way as the land connections above.
            SeaConnections = new List<int>();
            if (!string.IsNullOrEmpty(seaConnections))
            {
                string[] codes = seaConnections.Split(';');
                foreach (string c in codes)
                {
                    if (c.Length > 0)
                        SeaConnections.Add(int.Parse(c));
                }
            }
        }

        /// <summary>
        /// Returns the first business whose name matches exactly (case-sensitive), or null if none
        /// does. The search is linear in the number of businesses.
        /// </summary>
        public Business GetBusiness(string name)
        {
            foreach (Business b in Businesses)
            {
                if (b.Name == name)
                    return b;
            }
            return null;
        }
    }
}
