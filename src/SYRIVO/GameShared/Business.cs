using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A business slot of a market (Area.Businesses). Model indexes BusinessConfiguration.Data and
    /// Order is the slot's place in its market.
    /// </summary>
    [Serializable]
    public class Business
    {
        public int Key;
        public string Name;
        public int Model;
        public int Order;
    }
}
