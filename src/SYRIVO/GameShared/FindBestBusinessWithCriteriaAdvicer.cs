/*
 * Scans the economy's markets and proposes one action: buying an unowned market, buying a business
 * in an owned market, or upgrading an owned business. FindBusinessWithCriteria takes a validity
 * predicate and a comparer. It builds a candidate per business, or reuses a cached one, and keeps
 * a running best through ReturnBest. GetAdvice pairs it with PlayerCanPurchaseChecker and
 * HighestEarningsUpgradeFinder. FindBestUpgradeCashRoi and FindBestUpgrade are separate scans that
 * do not touch the cache, which is the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using Simulator;

namespace SYRIVO.GameShared
{
    public class FindBestBusinessWithCriteriaAdvicer : IEconomyAdvisor
    {
        private EconomyModel m_economy;
        /// <summary>
        /// Advice built per business key; an entry is dropped when that business is returned as the
        /// best, and rebuilt when its ownership or level has changed since it was stored.
        /// </summary>
        private Dictionary<int, EconomyAdvice> m_cache;

        public FindBestBusinessWithCriteriaAdvicer(EconomyModel economy)
        {
            m_economy = economy;
            m_cache = new Dictionary<int, EconomyAdvice>();
        }

        /// <summary>
        /// Returns null when no market or business passes the affordability check, which ends the
        /// Runner's action loop for this session.
        /// </summary>
        public EconomyAdvice GetAdvice()
        {
            return FindBusinessWithCriteria(PlayerCanPurchaseChecker, HighestEarningsUpgradeFinder);
        }

        /// <summary>
        /// Always reports no shortage, so Runner entries for players using this advisor record
        /// None.
        /// </summary>
        public EconomyShortageType GetShortageType()
        {
            return EconomyShortageType.None;
        }

        /// <summary>
        /// Comparer convention: true means the prospect replaces the current best. A best costing
        /// zero cash is replaced by any positive cost, and otherwise only a smaller positive cost
        /// wins. For example, best 500 with prospect 300 gives a replacement, and best 500 with
        /// prospect 0 keeps the best.
        /// </summary>
        public static bool CheapestForCashFinder(EconomyAdvice best, EconomyAdvice prospect)
        {
            if(best.CashCost.Compare(0) == 0 && prospect.CashCost.Compare(0) > 0)
            {
                return true;
            }
            if(best.CashCost > prospect.CashCost && prospect.CashCost > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same rule as CheapestForCashFinder, applied to customer cost: a prospect with zero
        /// customer cost never replaces the best.
        /// </summary>
        public static bool CheapestForCustomersFinder(EconomyAdvice best, EconomyAdvice prospect)
        {
            if (best.CustomerCost == 0 && prospect.CustomerCost > 0)
            {
                return true;
            }
            if (best.CustomerCost > prospect.CustomerCost && prospect.CustomerCost > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ranks market purchases above every business. Among several markets the later one wins,
        /// because the prospect test runs first. Businesses are ranked by strictly larger earnings
        /// gain, so ties keep the earlier one.
        /// </summary>
        public static bool HighestEarningsUpgradeFinder(EconomyAdvice best, EconomyAdvice prospect)
        {
            if(prospect.Type == EconomyAdviceType.Nothing)
            {
                return false;
            }
            if(prospect.Type == EconomyAdviceType.PurchaseMarket)
            {
                return true;
            }
            if(best.Type == EconomyAdviceType.PurchaseMarket)
            {
                return false;
            }
            if(best.EarningsUpgrade < prospect.EarningsUpgrade)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rejects areas with code 0 and businesses already at their maximum level. Everything else
        /// passes, including unowned markets and unowned businesses, which have no BusinessData.
        /// </summary>
        public static bool PurchasePossibleChecker(EconomyAdvice advice, EconomyModel economy)
        {
            if(advice.Area.Code == 0)
            {
                return false;
            }
            if (advice.BusinessData != null && advice.BusinessData.Level == economy.MaxBusinessLevel(advice.Business))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Routes each kind of candidate to its own test. A market-only candidate uses
        /// CanPurchase(area). An owned business, which means an upgrade, is checked directly
        /// against the player's cash and customers. An unowned business uses CanPurchase(area,
        /// business).
        /// </summary>
        public bool PlayerCanPurchaseChecker(EconomyAdvice advice, EconomyModel economy)
        {
            if(PurchasePossibleChecker(advice, m_economy))
            {
                if (advice.Business == null)
                {
                    return m_economy.CanPurchase(advice.Area);
                }
                if (advice.BusinessData != null)
                {
                    if (m_economy.Player.Cash.Compare(advice.CashCost) >= 0 && m_economy.Player.Customers >= advice.CustomerCost)
                    {
                        return true;
                    }
                }
                else
                {
                    if (m_economy.CanPurchase(advice.Area, advice.Business))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The comparer's second argument is the newcomer, and it replaces the best when the
        /// comparer returns true. Returns null when nothing passes isValid.
        /// </summary>
        public EconomyAdvice FindBusinessWithCriteria(Func<EconomyAdvice, EconomyModel, bool> isValid, Func<EconomyAdvice, EconomyAdvice, bool> comparer)
        {
            EconomyAdvice best = null;
            EconomyAdvice prospect = null;
            foreach (Area area in m_economy.Markets.Areas)
            {
                if(area.Code == 0)
                {
                    continue;
                }
                // A candidate with no business stands for the market itself; it is used only when
                // the area is not owned.
                prospect = new EconomyAdvice();
                prospect.Area = area;
                prospect.Business = null;
                prospect.BusinessData = null;

                if (m_economy.OwnsArea(area.Code))
                {
                    // Player owns area, check it's businesses
                    foreach (Business business in area.Businesses)
                    {
                        // A cached entry is reused only while the business's ownership and level are
                        // those it was computed for, so a purchase or upgrade by any path renews it.
                        if(m_cache.TryGetValue(business.Key, out var cachedAdvice) && cachedAdvice.BusinessData == m_economy.GetBusinessData(business.Key) && (cachedAdvice.BusinessData == null || cachedAdvice.Level == cachedAdvice.BusinessData.Level))
                        {
                            // Example: business key 7 is cached at Level 3. After an upgrade, its
                            // BusinessData.Level reads 4, the levels differ, and the else branch
                            // rebuilds the entry with the new costs.
                            prospect = cachedAdvice;
                        }
                        else
                        {
                            prospect = new EconomyAdvice();
                            prospect.Area = area;
                            prospect.Business = business;
                            prospect.EarningsUpgrade = 0;
                            prospect.BusinessData = m_economy.GetBusinessData(business.Key);
                            // Owned businesses are priced as an upgrade from their current level.
                            // Unowned ones are priced as a purchase, with level-1 earnings as the
                            // gain.
                            if (prospect.BusinessData != null)
                            {
                                prospect.Level = prospect.BusinessData.Level;
                                prospect.CashCost = m_economy.UpgradeCashCost(prospect.BusinessData);
                                prospect.CustomerCost = m_economy.UpgradeCustomerCost(prospect.BusinessData);
                                prospect.EarningsUpgrade = m_economy.EarningsPerMinuteUpgrade(prospect.Business, prospect.BusinessData.Level);
                                prospect.Type = EconomyAdviceType.UpgradeBusiness;
 
                            }
                            else
                            {
                                prospect.CashCost = m_economy.PurchaseCashCost(area, business);
                                prospect.CustomerCost = m_economy.PurchaseCustomerCost(area, business);
                                prospect.EarningsUpgrade = m_economy.EarningsPerMinute(business, 1);
                                prospect.Type = EconomyAdviceType.PurchaseBusiness;

                            }
                            // Stored even if it fails isValid below, so an entry the player cannot
                            // yet afford is reused on later calls until ownership or level
                            // changes.
                            m_cache[prospect.Business.Key] = prospect;
                        }
                        if (isValid(prospect, m_economy))
                        {
                            best = ReturnBest(comparer, best, prospect);
                        }
                    }
                }
                else
                {
                    prospect.Area = area;
                    // Validity is checked before Type is set. With Business null,
                    // PlayerCanPurchaseChecker falls through to CanPurchase(area).
                    if (isValid(prospect, m_economy))
                    {
                        prospect.CashCost = 0;
                        prospect.Area = area;
                        prospect.Type = EconomyAdviceType.PurchaseMarket;
                        best = ReturnBest(comparer, best, prospect);
                    }
                }
            }

            if (best != null && best.Type != EconomyAdviceType.Nothing)
            {
                // Only business advice is evicted, so after the caller acts on it, the next call
                // recomputes that business's costs.
                if(best.Type == EconomyAdviceType.PurchaseBusiness || best.Type == EconomyAdviceType.UpgradeBusiness)
                {
                    m_cache.Remove(best.Business.Key);
                }
                return best;
            }
            return null;
        }

        /// <summary>
        /// The first valid candidate is always accepted; after that the comparer decides, and a
        /// false result keeps the current best.
        /// </summary>
        private static EconomyAdvice ReturnBest(Func<EconomyAdvice, EconomyAdvice, bool> comparer, EconomyAdvice best, EconomyAdvice current)
        {
            if (best == null)
            {
                return current;
            }
            if (comparer(best, current))
            {
                return current;
            }
            return best;
        }

        /// <summary>
        /// Ranks affordable upgrades by earnings-per-minute gain divided by cash cost, computed as
        /// doubles. For example, a gain of 50 for 1000 cash scores 0.05 and beats a gain of 120 for
        /// 4000 cash at 0.03. Purchases are not considered. Because best starts at 0, only a
        /// positive ratio is chosen; otherwise the method returns null.
        /// </summary>
        public EconomyAdvice FindBestUpgradeCashRoi()
        {
            double best = 0;
            EconomyAdvice advice = new EconomyAdvice { Type = EconomyAdviceType.Nothing, Area = null, Business = null };
            foreach (Area a in m_economy.Markets.Areas)
            {
                if (m_economy.OwnsArea(a.Code))
                {
                    foreach (Business b in a.Businesses)
                    {
                        BigInt extraEarningsPerMinute = 0;
                        BigInt bestCost = 0;
                        EconomyAdviceType bestAdviceType = EconomyAdviceType.Nothing;

                        BusinessData bd = m_economy.GetBusinessData(b.Key);
                        if (bd != null)
                        {
                            bestCost = m_economy.UpgradeCashCost(bd);
                            // A cost above zero keeps the ratio below from dividing by zero. The
                            // cash comparison limits the choice to upgrades the player can pay for
                            // now.
                            if (bestCost > 0 && m_economy.Player.Cash.Compare(bestCost) >= 0)
                            {
                                extraEarningsPerMinute = m_economy.EarningsPerMinuteUpgrade(m_economy.GetBusiness(bd), bd.Level);
                                bestAdviceType = EconomyAdviceType.UpgradeBusiness;
                                if (extraEarningsPerMinute.DoubleValue() / bestCost.DoubleValue() > best)
                                {
                                    best = extraEarningsPerMinute.DoubleValue() / bestCost.DoubleValue();
                                    advice.EarningsUpgrade = extraEarningsPerMinute;
                                    advice.Type = bestAdviceType;
                                    advice.Area = a;
                                    advice.Business = b;
                                }
                            }
                        }
                    }
                }
            }
            if(advice.Type != EconomyAdviceType.Nothing)
            {
                return advice;
            }
             
            return null;
        }

        /// <summary>
        /// Picks the purchase or upgrade with the largest raw earnings gain. The first unowned
        /// market the player can buy ends the scan and is returned at once, even if a business in
        /// an earlier area scored higher.
        /// </summary>
        public EconomyAdvice FindBestUpgrade()
        {
            BigInt extraEarningsPerMinute = 0;
            EconomyAdvice advice = new EconomyAdvice { Type = EconomyAdviceType.Nothing, Area = null, Business = null };
            foreach (Area a in m_economy.Markets.Areas)
            {
                if (m_economy.OwnsArea(a.Code))
                {
                    foreach (Business b in a.Businesses)
                    {
                        BigInt earningsPerMinuteUpgrade = 0;
                        EconomyAdviceType bestAdviceType = EconomyAdviceType.Nothing;

                        BusinessData businessData = m_economy.GetBusinessData(b.Key);
                        if (businessData != null)
                        {
                            if (m_economy.CanUpgrade(businessData))
                            {
                                earningsPerMinuteUpgrade = m_economy.EarningsPerMinuteUpgrade(m_economy.GetBusiness(businessData), businessData.Level);
                                bestAdviceType = EconomyAdviceType.UpgradeBusiness;
                            }
                        }
                        else
                        {
                            if (m_economy.CanPurchase(a, b))
                            {
                                earningsPerMinuteUpgrade = m_economy.EarningsPerMinute(b, 1);
                                bestAdviceType = EconomyAdviceType.PurchaseBusiness;
                            }
                        }
                        // The comparison is strict and starts from 0, so ties keep the earlier
                        // business and a zero gain is never chosen.
                        if (earningsPerMinuteUpgrade > extraEarningsPerMinute)
                        {
                            extraEarningsPerMinute = earningsPerMinuteUpgrade;
                            advice.EarningsUpgrade = earningsPerMinuteUpgrade;
                            advice.Type = bestAdviceType;
                            advice.Area = a;
                            advice.Business = b;
                        }
                    }
                }
                else
                {
                    if(m_economy.CanPurchase(a))
                    {
                        advice.Area = a;
                        advice.Type = EconomyAdviceType.PurchaseMarket;
                        advice.Business = null;
                        advice.BusinessData = null;
                        return advice;
                    }
                }
            }
             
            if (advice.Type != EconomyAdviceType.Nothing)
            {
                return advice;
            }

            return null;
        }
    }
}
