using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A store product and the hard currency it gives.
    /// </summary>
    public class IapConfigurationRow : BaseRow
    {
        public string Id;
        public int HardCurrency;
    }

    public class IapConfiguration
    {
        public List<IapConfigurationRow> Iaps;

        public IapConfiguration()
        {
            Iaps = new List<IapConfigurationRow>();
        }

        /// <summary>
        /// The product with this Id, or null.
        /// </summary>
        public IapConfigurationRow GetConfig(string id)
        {
            foreach (IapConfigurationRow row in Iaps)
            {
                if (row.Id == id)
                {
                    return row;
                }
            }
            return null;
        }
    }
}
