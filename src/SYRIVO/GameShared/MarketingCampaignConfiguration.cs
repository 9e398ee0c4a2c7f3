using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// A jackpot reward: Probability is its weight in the pick.
    /// </summary>
    public class CampaignConfiguration : BaseRow
    {
        public int Id;
        public int Probability;
        public int CustomerReward;
    }

    public class MarketingCampaignConfiguration
    {
        public List<CampaignConfiguration> Campaigns;

        public MarketingCampaignConfiguration()
        {
            Campaigns = new List<CampaignConfiguration>();
        }

        /// <summary>
        /// The campaign with this Id, or null.
        /// </summary>
        public CampaignConfiguration GetConfiguration(int id)
        {
            foreach (CampaignConfiguration c in Campaigns)
            {
                if (c.Id == id)
                {
                    return c;
                }
            }
            return null;
        }
    }
}
