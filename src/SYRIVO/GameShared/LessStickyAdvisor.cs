using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Advisor that looks at the player afresh on every call, with nothing cached, so its costs
    /// never lag behind the player's levels. A market the player can buy comes first; otherwise
    /// the affordable purchase or upgrade that adds the most earnings per unit of cash.
    /// </summary>
    public class LessStickyAdvisor : IEconomyAdvisor
    {
        private Engine m_engine;

        public LessStickyAdvisor(Engine engine)
        {
            m_engine = engine;
        }

        /// <summary>
        /// Returns null when the player can afford nothing.
        /// </summary>
        public EconomyAdvice GetAdvice()
        {
            EconomyModel economy = m_engine.Economy;
            EconomyAdvice best = null;
            double bestValue = 0;
            foreach (Area area in economy.Markets.Areas)
            {
                if (area.Code == 0)
                {
                    continue;
                }
                if (!economy.OwnsArea(area.Code))
                {
                    if (economy.CanPurchase(area))
                    {
                        return new EconomyAdvice(EconomyAdviceType.PurchaseMarket) { Area = area };
                    }
                    continue;
                }
                foreach (Business business in area.Businesses)
                {
                    EconomyAdvice prospect = new EconomyAdvice { Area = area, Business = business, BusinessData = economy.GetBusinessData(business.Key) };
                    if (prospect.BusinessData != null)
                    {
                        if (!economy.CanUpgrade(prospect.BusinessData))
                        {
                            continue;
                        }
                        prospect.Type = EconomyAdviceType.UpgradeBusiness;
                        prospect.CashCost = economy.UpgradeCashCost(prospect.BusinessData);
                        prospect.CustomerCost = economy.UpgradeCustomerCost(prospect.BusinessData);
                        prospect.EarningsUpgrade = economy.EarningsPerMinuteUpgrade(business, prospect.BusinessData.Level);
                    }
                    else
                    {
                        if (!economy.CanPurchase(area, business))
                        {
                            continue;
                        }
                        prospect.Type = EconomyAdviceType.PurchaseBusiness;
                        prospect.CashCost = economy.PurchaseCashCost(area, business);
                        prospect.CustomerCost = economy.PurchaseCustomerCost(area, business);
                        prospect.EarningsUpgrade = economy.EarningsPerMinute(business, 1);
                    }
                    // A free action is counted as costing 1.
                    double value = prospect.EarningsUpgrade.DoubleValue() / Math.Max(1.0, prospect.CashCost.DoubleValue());
                    if (best == null || value > bestValue)
                    {
                        best = prospect;
                        bestValue = value;
                    }
                }
            }
            return best;
        }

        public EconomyShortageType GetShortageType()
        {
            return EconomyShortageType.None;
        }
    }
}
