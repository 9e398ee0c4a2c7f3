/*
 * Identifies a campaign by Id and stores its StartTime.
 */
namespace SYRIVO.GameShared
{
    public class MarketingCampaign
    {
        public int Id;
        public long StartTime;
    }
}
