/*
 * A plain record for one suggested economy action. It holds the kind of action, the market and
 * business it targets, its cash and customer costs, and the expected earnings gain. Advisors fill
 * it in, and callers act on its Type.
 */
namespace SYRIVO.GameShared
{
    public class EconomyAdvice
    {
        public EconomyAdviceType Type;
        public Area Area;
        public Business Business;
        public BusinessData BusinessData;
        /// <summary>
        /// The business level at which the costs were computed. The advicer compares it with the
        /// live level to tell whether a cached entry is out of date.
        /// </summary>
        public int Level;
        public BigInt CashCost;
        public long CustomerCost;
        public BigInt EarningsUpgrade;
        public string Data;
        public EconomyAdvice()
        {
        }

        public EconomyAdvice(EconomyAdviceType type)
        {
            Type = type;
        }
        public EconomyAdvice(EconomyAdviceType type, string data)
        {
            Type = type;
            Data = data;
        }

        public EconomyAdvice(EconomyAdvice a)
        {
            Type = a.Type;
            Area = a.Area;
            Business = a.Business;
            BusinessData = a.BusinessData;
            Level = a.Level;
            CashCost = a.CashCost;
            CustomerCost = a.CustomerCost;
            EarningsUpgrade = a.EarningsUpgrade;
        }
    }
}
