namespace SYRIVO.GameShared
{
    /// <summary>
    /// The cash one business produced in a time step.
    /// </summary>
    public class ProductionData
    {
        public BusinessData Business;
        public BigInt Earnings;

        public ProductionData(BusinessData business, BigInt earnings)
        {
            Business = business;
            Earnings = earnings;
        }
    }
}
