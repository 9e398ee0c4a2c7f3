/*
 * Tracks and changes a player's in-game economy: it turns per-business configuration rows into
 * earn rates, cycle times and purchase or upgrade costs, spends and grants cash, customers, hard
 * currency, shields and tokens, and credits passive income over time. Rate and cost lookups pass
 * through the private Data overloads, which pick a configuration row by model and level, and then
 * through perk, synergy, area-bonus and purchase-order multipliers. Every business purchase or
 * upgrade ends the same way: refresh the area's cached lowest business level, recalculate
 * synergies, recompute earnings, then notify Engine.Distributor. Per-key caches for business
 * records and upgrade costs are shared by these methods and must be cleared whenever a business is
 * added or levelled.
 */
using System;
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    public class EconomyModel : ModelBase
    {
        /// <summary>
        /// Total cash credited by the most recent CalculatePlayerEarnings call, summed over all
        /// businesses; it is reset to zero at the start of every call.
        /// </summary>
        public BigInt LastEarnings;

        private int CachedMarketCostVersion = 1;
        /// <summary>
        /// Filled from semicolon-separated configuration strings in GenerateHurryCostLists. Each
        /// limit list holds thresholds in seconds, and its cost list is read at the same index, so
        /// the two lists must line up entry by entry.
        /// </summary>
        private List<int> m_hurryTierLimits;
        private List<int> m_hurryTierCosts;
        private List<int> m_cashCompensationTierLimits;
        private List<int> m_cashCompensationCosts;

        // Internal optimisations
        private AreaAdjacencyMap m_areaAdjacencyMap;
        /// <summary>
        /// Caches GetBusinessData lookups by business key, including null for keys the player does
        /// not own, so repeated misses skip the linear scan; only GetBusinessData and
        /// AddPurchasedBusiness write to it.
        /// </summary>
        private Dictionary<int, BusinessData> m_businessDataIndex;
        /// <summary>
        /// Memo of each business's upgrade cost at its current level. Entries are removed when that
        /// business is bought or levelled, and the whole dictionaries are replaced in
        /// UpdateAllEarnings, so perk or area changes show in costs only after one of those.
        /// </summary>
        private Dictionary<int, BigInt> m_businessUpgradeCashCostCache;
        private Dictionary<int, long> m_businessUpgradeCustomerCostCache;
        /// <summary>
        /// Model indices of the tutorial presets, indexed by business Order. Data uses them in
        /// place of each business's own model inside the first market the player bought.
        /// </summary>
        private List<int> m_tutorialMarketModels;

        public EconomyModel(Engine engine) : base(engine)
        {
            GenerateHurryCostLists();

            // Built once from the market configuration; GetConnectionToArea and
            // ShortestDistanceToArea query it.
            m_areaAdjacencyMap = new AreaAdjacencyMap(Engine.Configuration.MarketConfiguration);

            m_businessDataIndex = new Dictionary<int, BusinessData>();
            m_businessUpgradeCashCostCache = new Dictionary<int, BigInt>();
            m_businessUpgradeCustomerCostCache = new Dictionary<int, long>();

            SetTutorialBusinessModels();
        }

        public MarketConfiguration Markets
        {
            get { return Engine.Configuration.MarketConfiguration; }
        }

        public GameConfigurationRow GameConfiguration
        {
            get { return Engine.Configuration.GameConfiguration;  }
        }

        public IapConfiguration IapConfiguration
        {
            get { return Engine.Configuration.IapConfiguration;  }
        }

        public BusinessLevels BusinessLevels
        {
            get { return Engine.Configuration.BusinessConfiguration.Levels; }
        }

        /// <summary>
        /// Resolves the names M_Tutorial1 to M_Tutorial5 to model indices, so the tutorial market
        /// supports business Order values 0 to 4 when Data indexes this list.
        /// </summary>
        private void SetTutorialBusinessModels()
        {
            m_tutorialMarketModels = new List<int>();

            int numMarkets = 5;

            for (int marketIndex = 1; marketIndex < 1 + numMarkets; marketIndex++)
            {
                int model = Config.BusinessConfiguration.GetModelIndex("M_Tutorial" + marketIndex);

                m_tutorialMarketModels.Add(model);
            }
        }

        /// <summary>
        /// The maximum level equals the number of level rows in a model's configuration, so a model
        /// with 10 rows has levels 1 to 10.
        /// </summary>
        public int MaxBusinessLevel(BusinessEconomyConfiguration config)
        {
            return config.Data.Count;
        }

        /// <summary>
        /// Counts the rows of the business's own Model, not those of the tutorial preset that Data
        /// substitutes in the first market.
        /// </summary>
        public int MaxBusinessLevel(Business business)
        {
            return Config.BusinessConfiguration.Data[business.Model].Data.Count;
        }

        public bool IsAtMaxLevel(BusinessData data)
        {
            return data.Level == MaxBusinessLevel(GetBusiness(data));
        }

        /// <summary>
        /// An area counts as maxed only when every business slot in its configuration is owned and
        /// at its maximum level; a single unowned slot returns false.
        /// </summary>
        public bool IsAtMaxLevel(AreaData data)
        {
            Area area = GetAreaWithCode(data.Code);

            for (int i = 0; i < area.Businesses.Count; i++)
            {
                BusinessData bd = GetBusinessData(area.Businesses[i].Key);

                if (bd == null || !IsAtMaxLevel(bd))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Credits passive income for all the player's businesses up to timestamp;
        /// CalculatePlayerEarnings carries partial cycles over to the next call.
        /// </summary>
        public void StepTimeTo(long timestamp)
        {
            CalculatePlayerEarnings(timestamp);
        }

        /// <summary>
        /// Drops both upgrade-cost caches first so costs are recomputed with the current
        /// multipliers, then refreshes earnings for each owned market in turn.
        /// </summary>
        public void UpdateAllEarnings()
        {
            m_businessUpgradeCashCostCache = new Dictionary<int, BigInt>();
            m_businessUpgradeCustomerCostCache = new Dictionary<int, long>();

            for (int i = 0; i < Player.Markets.Count; i++)
            {
                UpdateEarnings(Player.Markets[i].Code);
            }
        }

        /// <summary>
        /// Recomputes the player's total earnings, then the per-minute earnings of the given market
        /// only; AreaData.Earnings of other markets keep their previous values.
        /// </summary>
        public void UpdateEarnings(int marketCode)
        {
            // CalculatePlayerEarningsPerSecond sums per-second rates and Mult changes the BigInt
            // in place, so Player.Earnings ends up as earnings per minute;
            // GetCompensateCashHardCurrencyCost relies on that unit.
            Player.Earnings = CalculatePlayerEarningsPerSecond(Player);
            Player.Earnings.Mult(60L);

            AreaData ad = Player.GetAreaData(marketCode);
            ad.Earnings = EarningsPerMinute(ad);

            Engine.PlayerLevel.CalculatePlayerLevel();
        }

        //---------------
        //    Areas
        //---------------

        public Area GetAreaWithCode(int code)
        {
            return Markets.Areas[code];
        }

        public Area GetAreaWithKey(int key)
        {
            // Key.Market extracts the market code from a business key, so any business key maps to
            // its area without a search.
            return Markets.Areas[Key.Market(key)];
        }


        //----------------
        //   Businesses
        //----------------

        public Business GetBusiness(int key)
        {
            // A business key addresses its slot directly: Key.Market selects the area and
            // Key.Business the index in that area's Businesses list.
            return (Markets.Areas[Key.Market(key)].Businesses[Key.Business(key)]);
        }

        /// <summary>
        /// Returns the player's record for a business key, or null when the player does not own it.
        /// The first lookup scans Player.Businesses, and the answer, null included, is kept in
        /// m_businessDataIndex.
        /// </summary>
        public BusinessData GetBusinessData(int key)
        {
            // Optimisation as this is called often
            if (m_businessDataIndex.ContainsKey(key))
            {
                return (m_businessDataIndex[key]);
            }

            if (Player.Businesses != null)
            {
                foreach (BusinessData b in Player.Businesses)
                {
                    if (b.Key == key)
                    {
                        m_businessDataIndex[key] = b;
                        return b;
                    }
                }
            }

            // Misses are cached as well; AddPurchasedBusiness overwrites this entry when the
            // business is bought.
            m_businessDataIndex[key] = null;
            return null;
        }

        public Business GetBusiness(BusinessData businessData)
        {
            return GetBusiness(businessData.Key);
        }

        /// <summary>
        /// Picks a configuration row by model and zero-based row index. Callers pass the level as
        /// the index for costs and level minus one for rates and cycle times.
        /// </summary>
        private BusinessEconomyRow Data(int model, int level)
        {
            BusinessEconomyConfiguration model_data = Config.BusinessConfiguration.Data[model];

            // Indices past the last row clamp to it: with 10 rows, index 12 reads row 9. Only the
            // upper end is clamped.
            int levelIndex = level < model_data.Data.Count ? level : model_data.Data.Count - 1;
            return model_data.Data[levelIndex];
        }

        /// <summary>
        /// Chooses which model's rows apply to a business slot. In Player.Markets[0], the first
        /// market bought, the slot's Order selects a tutorial preset in place of the configured
        /// Model.
        /// </summary>
        private BusinessEconomyRow Data(Business business, int level)
        {
            // The first purchased market uses the tutorial set of model presets

            if (Player.Markets.Count > 0 && (Player.Markets[0].Code == Key.Market(business.Key)))
            {
                return Data(m_tutorialMarketModels[business.Order], level);
            }
            else
            {
                return Data(business.Model, level);
            }
        }

        private BusinessEconomyRow Data(BusinessData businessData, int level)
        {
            Business business = GetBusiness(businessData);
            return Data(business, level);
        }

        private BusinessEconomyRow Data(BusinessData b)
        {
            return Data(b, b.Level);
        }

        /// <summary>
        /// Per-second earn rate at a 1-based level. The base rate comes from row level - 1 and is
        /// scaled by the perk and synergy percentages. Once the area is owned, it is also scaled by
        /// the area's lowest-level revenue bonus and by the purchase-order earning multiplier.
        /// </summary>
        private BigInt EarnRate(Business business, int level)
        {
            BigInt earnRate = new BigInt(Data(business, level - 1).EarnRate);
            earnRate.MultPercentage(BusinessEarnRatePerkMultiplierPercentage(business.Key));
            earnRate.MultPercentage(BusinessEarnRateSynergyMultiplierPercentage(business.Key));

            AreaData areaData = Player.GetAreaData(Key.Market(business.Key));

            if (areaData != null)
            {
                // The bonus is added to 100, so a RevenueBonus of 25 scales the rate to 125%. It
                // comes from the lowest level among all businesses in the area, so a single
                // low-level business holds the bonus down for the whole market.
                earnRate.MultPercentage((100 + BusinessLevels.Levels[GetLowestBusinessLevel(areaData)].RevenueBonus));
                // EarningMultiplier is a table indexed by the market's purchase order and the
                // business's Order.
                earnRate.MultPercentage(Config.BusinessConfiguration.EarningMultiplier.Get(areaData.PurchaseOrder, business.Order));
            }

            return earnRate;
        }

        /// <summary>
        /// Per-minute gain from moving level to level + 1. Rows level and level - 1 hold the rates
        /// EarnRate uses for those two levels; their base difference gets the same multipliers as
        /// EarnRate and is then multiplied by 60.
        /// </summary>
        public BigInt EarningPerMinuteNextLevelDelta(Business business, int level)
        {
            BigInt difference = new BigInt(Data(business, level).EarnRate - Data(business, level - 1).EarnRate);
            difference.MultPercentage(BusinessEarnRatePerkMultiplierPercentage(business.Key));
            difference.MultPercentage(BusinessEarnRateSynergyMultiplierPercentage(business.Key));

            AreaData areaData = Player.GetAreaData(Key.Market(business.Key));

            if (areaData != null)
            {
                difference.MultPercentage(100 + BusinessLevels.Levels[GetLowestBusinessLevel(areaData)].RevenueBonus);
                difference.MultPercentage(Config.BusinessConfiguration.EarningMultiplier.Get(areaData.PurchaseOrder, business.Order));
            }

            // Mult changes difference in place and returns it, so the scaled value can be returned
            // directly.
            return difference.Mult(60L);
        }

        private BigInt EarnRate(BusinessData businessData)
        {
            Business business = GetBusiness(businessData);
            return EarnRate(business, businessData.Level);
        }

        private int BusinessEarnRatePerkMultiplierPercentage(int businessKey)
        {
            return Engine.Perk.GetRevenueIncreaseMultiplier(businessKey);
        }

        private int BusinessEarnRateSynergyMultiplierPercentage(int businessKey)
        {
            return Engine.Synergies.GetRevenueIncreaseMultiplier(businessKey);
        }

        /// <summary>
        /// Cycle length at the business's current level, taken from row Level - 1. It is in
        /// hundredths of a second, since EarningsPerCycle and CalculatePlayerEarnings divide it by
        /// 100.
        /// </summary>
        public int CycleTime(BusinessData business)
        {
            return Data(business, business.Level - 1).CycleTime;
        }

        public int CycleTime(Business business, int level)
        {
            return Data(business, level - 1).CycleTime;
        }

        /// <summary>
        /// EarnRate is per second, so sixty times it gives earnings per minute.
        /// </summary>
        public BigInt EarningsPerMinute(BusinessData business)
        {
            return new BigInt(60L).Mult(EarnRate(business));
        }
        public BigInt EarningsPerMinute(Business business, int level)
        {
            return new BigInt(60L).Mult(EarnRate(business, level));
        }

        public BigInt EarningsPerMinuteUpgrade(Business business, int level)
        {
            BigInt minute = new BigInt(60L);

            // Mult changes minute in place, so after and minute are the same object; that is why
            // the current-level term below builds a fresh BigInt of 60.
            BigInt after = minute.Mult(EarnRate(business, level + 1));
            return after.Sub(new BigInt(60L).Mult(EarnRate(business, level)));
        }

        /// <summary>
        /// Percentage points of revenue bonus that the area's current lowest level adds over the
        /// level below it: bonuses of 10 and 25 give 15. A lowest level of 0 or 1 gives 0.
        /// </summary>
        public int EarningsPerMinuteMarketTierUpgradeWas(AreaData data)
        {
            int lowestLevel = GetLowestBusinessLevel(data);
            int upgradeAmount = 0;

            if (lowestLevel > 1)
            {
                int currentBonus = BusinessLevels.Levels[lowestLevel - 1].RevenueBonus;
                int improvedBonus = BusinessLevels.Levels[lowestLevel].RevenueBonus;
                upgradeAmount = improvedBonus - currentBonus;
            }

            return upgradeAmount;
        }

        /// <summary>
        /// Earnings for one cycle: the per-second rate times the cycle time in hundredths, divided
        /// by 100. A rate of 8 and a cycle of 250 give 8 × 250 / 100 = 20.
        /// </summary>
        public BigInt EarningsPerCycle(BusinessData business)
        {
            return (new BigInt(EarnRate(business)).Mult(CycleTime(business))).Div(100);
        }
        public BigInt EarningsPerCycle(Business business, int level)
        {
            return (new BigInt(EarnRate(business, level)).Mult(CycleTime(business, level))).Div(100);
        }

        public BigInt EarningsPerMinute(AreaData area)
        {
            return EarningsPerMinute(GetAreaWithCode(area.Code));
        }

        /// <summary>
        /// Sums the per-minute earnings of the player's businesses whose MarketCode matches the
        /// area; an area with no owned businesses gives zero.
        /// </summary>
        public BigInt EarningsPerMinute(Area area)
        {
            BigInt earningsPerMinute = new BigInt(0L);

            for (int i = 0; i < Player.Businesses.Count; i++)
            {
                if (Player.Businesses[i].MarketCode == area.Code)
                {
                    earningsPerMinute.Add(EarningsPerMinute(Player.Businesses[i]));
                }
            }

            return earningsPerMinute;
        }

        /// <summary>
        /// Cash upgrade multiplier, looked up by the market's purchase order and by the business
        /// index taken from the key. GetAreaData must find the market, so the business's market has
        /// to be owned.
        /// </summary>
        private BigInt AreaCashCostMultiplierPercentage(BusinessData b)
        {
            return (Config.BusinessConfiguration.UpgradeCostMultiplier.Get(Player.GetAreaData(b.MarketCode).PurchaseOrder, Key.Business(b.Key)));
        }

        /// <summary>
        /// Passes the per-market customer cost percentage and the market's purchase order to
        /// PercentagePow. Callers use the result as a percentage and divide by 100 after
        /// multiplying by it.
        /// </summary>
        private BigInt AreaCustomerCostMultiplierPercentage(BusinessData b)
        {
            return new BigInt(GameConfiguration.CustomerCostMultiplierPercentagePerMarket).PercentagePow(Player.GetAreaData(b.MarketCode).PurchaseOrder);
        }

        private BigInt AreaCustomerCostMultiplierPercentage(AreaData a)
        {
            // For a null area this uses Player.Markets.Count, the purchase order PurchaseMarket
            // would give the next market bought.
            int purchase_order = a != null ? a.PurchaseOrder : Player.Markets.Count;
            return new BigInt(GameConfiguration.CustomerCostMultiplierPercentagePerMarket).PercentagePow(purchase_order);
        }

        public int BusinessCustomerPerkCostMultiplierPercentage(int key)
        {
            return Engine.Perk.GetCustomerDiscountMultiplier(key);
        }

        public int BusinessCashPerkCostMultiplierPercentage(int key)
        {
            return Engine.Perk.GetUpgradeCashDiscountMultiplier(key);
        }

        /// <summary>
        /// Cash needed for the next level, kept per key. The cached value belongs to the current
        /// level and is removed by IncreaseBusinessLevel and AddPurchasedBusiness.
        /// </summary>
        public BigInt UpgradeCashCost(BusinessData business)
        {
            if (m_businessUpgradeCashCostCache.ContainsKey(business.Key))
            {
                return (m_businessUpgradeCashCostCache[business.Key]);
            }

            BigInt result = CalculateUpgradeCashCost(business);
            m_businessUpgradeCashCostCache[business.Key] = result;

            return result;
        }

        /// <summary>
        /// Starts from the CashRequired of row Level, the cost paid when upgrading from Level, then
        /// applies the area and perk percentages.
        /// </summary>
        private BigInt CalculateUpgradeCashCost(BusinessData business)
        {
            BigInt cost = new BigInt(Data(business).CashRequired);
            cost.MultPercentage(AreaCashCostMultiplierPercentage(business));
            cost.MultPercentage(BusinessCashPerkCostMultiplierPercentage(business.Key));

            return cost;
        }

        public long UpgradeCustomerCost(BusinessData business)
        {
            if (m_businessUpgradeCustomerCostCache.ContainsKey(business.Key))
            {
                return (m_businessUpgradeCustomerCostCache[business.Key]);
            }

            long result = CalculateUpgradeCustomerCost(business);
            m_businessUpgradeCustomerCostCache[business.Key] = result;

            return result;
        }

        private long CalculateUpgradeCustomerCost(BusinessData business)
        {
            // Integer arithmetic in two steps, each dividing by 100. For example, 200 customers
            // with an area multiplier of 150 give 300, and a perk percentage of 90 then gives 300
            // × 90 / 100 = 270; each step truncates fractions.
            return ((Data(business).CustomersRequired * AreaCustomerCostMultiplierPercentage(business).LongValue()) / 100) * BusinessCustomerPerkCostMultiplierPercentage(business.Key) / 100;
        }

        /// <summary>
        /// Customer cost to buy a business. It uses the upgrade formula on row 0, with the area
        /// multiplier taken from the area's purchase order, or from the next order if the area is
        /// not yet owned.
        /// </summary>
        public long PurchaseCustomerCost(Area area, Business business)
        {
            return ((Data(business, 0).CustomersRequired * AreaCustomerCostMultiplierPercentage(Player.GetAreaData(area)).LongValue()) / 100) * BusinessCustomerPerkCostMultiplierPercentage(business.Key) / 100;
        }

        public BigInt PurchaseCashCost(Area area, Business business)
        {
            BigInt cost = GetBusinessPurchaseCost(area, business);
            cost.MultPercentage(BusinessCashPerkCostMultiplierPercentage(business.Key));

            return cost;
        }

        /// <summary>
        /// Base purchase price from the PurchasePrice table, by purchase order and business Order,
        /// multiplied by 100; PurchaseCashCost applies the perk percentage afterwards.
        /// </summary>
        private BigInt GetBusinessPurchaseCost(Area area, Business business)
        {
            AreaData areaData = Player.GetAreaData(area);

            // An unowned area is priced at the purchase order it would get if bought next.
            int purchase_order = areaData == null ? Player.Markets.Count : areaData.PurchaseOrder;
            BigInt cost;

            cost = new BigInt(Config.BusinessConfiguration.PurchasePrice.Get(purchase_order, business.Order));
            cost.Mult(100L);

            return cost;
        }

        /// <summary>
        /// Counts the player's businesses in the area above level 0; purchased businesses start at
        /// level 1.
        /// </summary>
        public int BusinessCount(Area area)
        {
            int count = 0;

            foreach (BusinessData bd in Player.Businesses)
            {
                if (bd.MarketCode == area.Code && bd.Level > 0)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Whether a new market can be bought. Its code must be positive and a purchase token must
        /// be available. After the first market, it must also border an owned market; the first
        /// market may be any positive code.
        /// </summary>
        public bool CanPurchase(Area area)
        {
            if (area.Code <= 0 || Player.MarketPurchaseTokens <= 0)
            {
                return (false);
            }

            if (GetConnectionToArea(area.Code) == ConnectionType.None && Player.Markets.Count > 0)
            {
                return (false);
            }

            return true;
        }

        /// <summary>
        /// Checks that the market is owned and that both customers and cash cover the costs. It
        /// does not check whether the business is already owned, so CountAvailablePurchases tests
        /// OwnsBusiness first.
        /// </summary>
        public bool CanPurchase(Area area, Business business)
        {
            if (area == null || business == null)
            {
                return false;
            }

            if (!OwnsArea(area.Code))
            {
                return (false);
            }

            if (Player.Customers < PurchaseCustomerCost(area, business))
            {
                return false;
            }

            BigInt cost = PurchaseCashCost(area, business);
            return (Player.Cash.Compare(cost) >= 0);
        }

        public bool PurchaseBusiness(int market, int business)
        {
            Area marketArea = GetAreaWithCode(market);
            return PurchaseBusiness(marketArea, marketArea.Businesses[business]);
        }

        public bool PurchaseBusiness(int key, bool hardCurrency)
        {
            Area marketArea = GetAreaWithKey(key);
            Business business = GetBusiness(key);

            return hardCurrency ? PurchaseBusinessWithHardCurrency(marketArea, business) : PurchaseBusiness(marketArea, business);
        }

        /// <summary>
        /// Charges hard currency for the cash shortfall, then buys. Unlike PurchaseBusiness, it
        /// runs no CanPurchase check and takes no customers; once the hard currency is removed, the
        /// business is added.
        /// </summary>
        public bool PurchaseBusinessWithHardCurrency(Area area, Business business)
        {
            // cash_missing is negative when the player already has enough cash. The first tier
            // then applies, and the price clamps to its minimum of 1.
            BigInt cash_missing = new BigInt(PurchaseCashCost(area, business));
            cash_missing.Sub(Player.Cash);

            int price = GetCompensateCashHardCurrencyCost(cash_missing);

            if (RemoveHardCurrency(price, "market", "businesspurchase"))
            {
                // Hard currency pays the cash missing; a player short only of customers pays the cash cost.
                BigInt cashSpent = cash_missing > 0L ? new BigInt(Player.Cash) : PurchaseCashCost(area, business);
                Analytics.Session.CashSpent.Add(cashSpent);
                Player.Cash.Sub(cashSpent);
                AddPurchasedBusiness(area, business);
                // The last argument is 1 on this hard-currency path and 0 on the cash path in
                // PurchaseBusiness.
                Economy.Engine.AddOperation(Operation.OperationType.PurchaseBusiness, business.Key, 1L);
                return true;
            }

            return false;
        }

        /// <summary>
        /// CanPurchase gates the purchase. Cash and customers are then both deducted and tallied in
        /// session analytics before the business is added.
        /// </summary>
        public bool PurchaseBusiness(Area area, Business business)
        {
            if (CanPurchase(area, business))
            {
                BigInt businessCost = PurchaseCashCost(area, business);

                Analytics.Session.CashSpent.Add(businessCost);
                Player.Cash.Sub(businessCost);
                long customerCost = PurchaseCustomerCost(area, business);
                Analytics.Session.CustomersSpent += customerCost;
                Player.Customers -= customerCost;

                AddPurchasedBusiness(area, business);
                Economy.Engine.AddOperation(Operation.OperationType.PurchaseBusiness, business.Key, 0L);

                return true;
            }

            return (false);
        }

        /// <summary>
        /// New records start at level 1, with production time set to now. The index entry is
        /// overwritten, so any cached null from an earlier miss is replaced.
        /// </summary>
        private void AddPurchasedBusiness(Area area, Business business)
        {
            BusinessData businessData = new BusinessData(area.Code, business.Name, 1, Engine.EpochSeconds, business.Key);
            Player.Businesses.Add(businessData);
            m_businessDataIndex[business.Key] = businessData;

            // Drops any cost cached under this key so the next query is computed from the new
            // record.
            m_businessUpgradeCashCostCache.Remove(business.Key);
            m_businessUpgradeCustomerCostCache.Remove(business.Key);

            AreaData areaData = Player.GetAreaData(area);
            // The lowest level is refreshed before earnings are recomputed because EarnRate reads
            // it for the revenue bonus. Synergies come next for the same reason, since EarnRate
            // reads the synergy multiplier.
            UpdateLowestBusinessLevel(areaData);

            Engine.Synergies.CalculateSynergies();

            UpdateEarnings(area.Code);
            Engine.Distributor.OnPurchaseBusiness(businessData);
            Engine.Distributor.OnEconomyUpdate();

            Analytics.Session.BusinessPurchases++;
        }

        /// <summary>
        /// Returns 0 for an unowned area. Otherwise it returns the value cached on AreaData, where
        /// -1 means not yet computed and triggers a recompute.
        /// </summary>
        public int GetLowestBusinessLevel(Area area)
        {
            AreaData areaData = Player.GetAreaData(area.Code);

            if (areaData == null)
            {
                return 0;
            }

            if (areaData.GetLowestBusinessLevel() == -1)
            {
                UpdateLowestBusinessLevel(areaData);
            }

            return areaData.GetLowestBusinessLevel();
        }

        public int GetLowestBusinessLevel(AreaData area)
        {
            if (area.GetLowestBusinessLevel() == -1)
            {
                UpdateLowestBusinessLevel(area);
            }
            return area.GetLowestBusinessLevel();
        }

        /// <summary>
        /// Recomputes the minimum level across all business slots in the area's configuration,
        /// using 0 if any slot is unowned, and stores it on AreaData.
        /// </summary>
        private void UpdateLowestBusinessLevel(AreaData areaData)
        {
            // 9999 is the starting minimum; an area whose configuration lists no businesses keeps
            // it.
            int lowestBusinessLevel = 9999;

            int previousLowestMajorLevel;
            if (areaData.GetLowestBusinessLevel() >= 0)
            {
                previousLowestMajorLevel = BusinessLevels.GetMajorLevel(areaData.GetLowestBusinessLevel());
            }
            else
            {
                previousLowestMajorLevel = 0;
            }

            Area area = GetAreaWithCode(areaData.Code);

            foreach (Business business in area.Businesses)
            {
                BusinessData businessData = GetBusinessData(business.Key);

                // One unowned slot makes the lowest level 0, so the remaining slots need not be
                // checked.
                if (businessData == null)
                {
                    lowestBusinessLevel = 0;
                    break;
                }
                else if (businessData.Level < lowestBusinessLevel)
                {
                    lowestBusinessLevel = businessData.Level;
                }
            }

            areaData.SetLowestBusinessLevel(lowestBusinessLevel);

            // Has lowest business level changed from one level-up to the next?
            int reachedLowestMajorLevel = BusinessLevels.GetMajorLevel(areaData.GetLowestBusinessLevel());

            // Only a rise in major level calls OnRecalculateEarnings for every business in the
            // market, and a first computation compares against 0. A move from major level 1 to 2
            // notifies all of them; a minor step within the same major level notifies none.
            if (reachedLowestMajorLevel > previousLowestMajorLevel)
            {
                for (int i = 0; i < Player.Businesses.Count; i++)
                {
                    if (Player.Businesses[i].MarketCode == areaData.Code)
                    {
                        Engine.Distributor.OnRecalculateEarnings(Player.Businesses[i]);
                    }
                }
            }
        }

        /// <summary>
        /// True only below the maximum level and when cash and customers both cover the cached
        /// next-level costs.
        /// </summary>
        public bool CanUpgrade(BusinessData business)
        {
            Business businessSlot = GetBusiness(business);

            if (business.Level >= MaxBusinessLevel(businessSlot))
            {
                return (false);
            }

            if (Player.Cash.Compare(UpgradeCashCost(business)) < 0)
            {
                return false;
            }

            if (Player.Customers < UpgradeCustomerCost(business))
            {
                return false;
            }

            return true;
        }

        public bool UpgradeBusiness(int market, int business)
        {
            BusinessData businessData = GetBusinessData(Key.Create(market, business));
            return UpgradeBusiness(businessData);
        }

        public bool UpgradeBusiness(int key, bool hardCurrency)
        {
            BusinessData businessData = GetBusinessData(key);
            return hardCurrency ? UpgradeBusinessWithHardCurrency(businessData) : UpgradeBusiness(businessData);
        }

        public bool UpgradeBusiness(BusinessData business)
        {
            if (CanUpgrade(business))
            {
                BigInt cost = UpgradeCashCost(business);
                Analytics.Session.CashSpent.Add(cost);
                Player.Cash.Sub(cost);

                long customerCost = UpgradeCustomerCost(business);
                Analytics.Session.CustomersSpent += customerCost;
                Player.Customers -= customerCost;

                // A zero cash cost marks the step as a level-up rather than an upgrade in session
                // analytics; CountBusinessUpgradesAvailable uses the same cash-cost test.
                if (cost.Compare(0L) > 0)
                {
                    Analytics.Session.BusinessUpgrades++;
                }
                else
                {
                    Analytics.Session.BusinessLevelUps++;
                }

                IncreaseBusinessLevel(business, customerCost);
                Economy.Engine.AddOperation(Operation.OperationType.UpgradeBusiness, business.Key, 0L);

                return true;
            }

            return (false);
        }

        /// <summary>
        /// Only the maximum level is checked. The price covers the cash shortfall; on success the
        /// player's cash is set to zero and recorded as spent, and no customers are charged.
        /// </summary>
        public bool UpgradeBusinessWithHardCurrency(BusinessData business)
        {
            if (business.Level >= MaxBusinessLevel(GetBusiness(business)))
            {
                return false;
            }

            BigInt cash_missing = new BigInt(UpgradeCashCost(business));
            cash_missing.Sub(Player.Cash);

            // Same pricing as a purchase: a negative shortfall, where cash already covers the
            // cost, yields the minimum price of 1.
            long price = GetCompensateCashHardCurrencyCost(cash_missing);

            if (RemoveHardCurrency(price, "market", "businesspurchase"))
            {
                Analytics.Session.CashSpent.Add(Player.Cash);
                Player.Cash = new BigInt(0L);
                Analytics.Session.BusinessUpgrades++;
                IncreaseBusinessLevel(business, 0);
                Economy.Engine.AddOperation(Operation.OperationType.UpgradeBusiness, business.Key, 1L);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The steps run in this order: raise the level, drop its cached costs, refresh the area's
        /// lowest level, recalculate synergies, recompute earnings, and only then notify listeners,
        /// so notifications follow the recomputed values.
        /// </summary>
        private void IncreaseBusinessLevel(BusinessData business, long customerCost)
        {
            business.Level++;
            m_businessUpgradeCashCostCache.Remove(business.Key);
            m_businessUpgradeCustomerCostCache.Remove(business.Key);

            UpdateLowestBusinessLevel(Player.GetAreaData(business.MarketCode));

            Engine.Synergies.CalculateSynergies();

            UpdateEarnings(business.MarketCode);
            Engine.Distributor.OnEconomyUpdate();
            Engine.Distributor.OnUpgradeBusiness(business);
        }

        // Hard currency (convenience, use these)

        public int GetCompensateCashHardCurrencyCost(BigInt cashMissing)
        {
            // Uses Player.Earnings, which UpdateEarnings keeps as per-minute earnings.
            return GetCompensateCashHardCurrencyCost(cashMissing, Player.Earnings);
        }

        /// <summary>
        /// Prices instant cash by how long the player would need to earn it. Cash missing divided
        /// by earnings per minute, times 60, gives seconds; the price is then interpolated linearly
        /// inside the first tier whose limit covers that time.
        /// </summary>
        public int GetCompensateCashHardCurrencyCost(BigInt cashMissing, BigInt earnings)
        {
            int price = 0;

            // Multiplying by 60 before dividing keeps precision in integer BigInt division: 500
            // cash missing at 100 per minute gives 500 × 60 / 100 = 300 seconds.
            BigInt time_to_accumulate_f = new BigInt(cashMissing);
            time_to_accumulate_f.Mult(60L); // Avoid %
            time_to_accumulate_f.Div(earnings);

            long time_to_accumulate = time_to_accumulate_f.LongValue();

            // Tweak these lines to fine tune the offer for instant cash
            long min_seconds_point = 1;
            // The interpolation starts from the point (1 second, cost 1); each passed tier moves
            // the start to that tier's limit and cost.
            long min_cost = 1;

            for (int i = 0; i < m_cashCompensationTierLimits.Count; i++)
            {
                if (time_to_accumulate <= m_cashCompensationTierLimits[i])
                {
                    // With limits 60 and 3600 and costs 5 and 50: at 30 seconds, ratio = 29 / 59 ≈
                    // 0.49, so price = 1 + 0.49 × 4 ≈ 2.97, truncated to 2. At 1800 seconds, ratio
                    // = 1740 / 3540 ≈ 0.49, so price = 5 + 0.49 × 45 ≈ 27.
                    double ratio_completed = ((double)(time_to_accumulate - min_seconds_point)) / ((double)(m_cashCompensationTierLimits[i] - min_seconds_point));
                    price = (int)(min_cost + (ratio_completed * (m_cashCompensationCosts[i] - min_cost)));
                    // A time below the tier start, such as a negative shortfall, gives a ratio
                    // below zero; the clamp keeps the price at 1.
                    if (price < 1) price = 1;

                    return price;
                }
                else
                {
                    min_seconds_point = m_cashCompensationTierLimits[i];
                    min_cost = m_cashCompensationCosts[i];
                }
            }

            // Times beyond the last limit pay the last cost.
            price = m_cashCompensationCosts[m_cashCompensationCosts.Count - 1];

            return price;
        }

        /// <summary>
        /// Step pricing: the cost of the first tier whose limit is at least seconds. With limits 60
        /// and 300 and costs 2 and 5, 45 seconds costs 2, 200 costs 5, and anything above 300 also
        /// costs 5.
        /// </summary>
        public int GetHurryHardCurrencyCost(int seconds)
        {
            for (int i = 0; i < m_hurryTierLimits.Count; i++)
            {
                if (seconds <= m_hurryTierLimits[i])
                {
                    return m_hurryTierCosts[i];
                }
            }

            return m_hurryTierCosts[m_hurryTierCosts.Count - 1];
        }


        /// <summary>
        /// Parses four semicolon-separated integer lists from GameConfiguration. int.Parse throws
        /// on any entry that is not an integer, including the empty entry a trailing semicolon
        /// leaves.
        /// </summary>
        private void GenerateHurryCostLists()
        {
            m_hurryTierLimits = new List<int>();
            m_hurryTierCosts = new List<int>();
            m_cashCompensationTierLimits = new List<int>();
            m_cashCompensationCosts = new List<int>();

            m_hurryTierLimits = new List<int>();
            string[] tierValues = GameConfiguration.HurryHardCurrencyTimeTiers.Split(';');
            foreach (string value in tierValues)
            {
                m_hurryTierLimits.Add(int.Parse(value));
            }

            m_hurryTierCosts = new List<int>();
            string[] costValues = GameConfiguration.HurryHardCurrencyCosts.Split(';');
            foreach (string value in costValues)
            {
                m_hurryTierCosts.Add(int.Parse(value));
            }

            m_cashCompensationTierLimits = new List<int>();
            string[] tierCashValues = GameConfiguration.CompensateCashHardCurrencyTimeTiers.Split(';');
            foreach (string value in tierCashValues)
            {
                m_cashCompensationTierLimits.Add(int.Parse(value));
            }

            m_cashCompensationCosts = new List<int>();
            string[] costCashValues = GameConfiguration.CompensateCashHardCurrencyCosts.Split(';');
            foreach (string value in costCashValues)
            {
                m_cashCompensationCosts.Add(int.Parse(value));
            }
        }

        // Time

        public void CalculatePlayerEarnings(long timestamp)
        {
            // For each business, credits only whole cycles completed since LastProduction and
            // advances LastProduction by exactly those cycles, so leftover seconds carry over to
            // the next call.
            LastEarnings = new BigInt(0L);

            for (int i = 0; i < Player.Businesses.Count; i++)
            {
                BusinessData b = Player.Businesses[i];

                // CycleTime is in hundredths of a second, and integer division truncates, so 250
                // becomes 2 seconds.
                int cycleSeconds = CycleTime(b) / 100;

                if (timestamp >= b.LastProduction + cycleSeconds)
                {
                    long timeElapsed = timestamp - b.LastProduction;
                    // With LastProduction 1000, timestamp 1007 and 2-second cycles: 7 seconds
                    // elapsed, 3 cycles, earnings of rate × 6, and LastProduction becomes 1006
                    // with one second left over.
                    long cyclesCompleted = timeElapsed / cycleSeconds;

                    BigInt earnings = new BigInt(EarnRate(b));
                    earnings.Mult(cyclesCompleted);
                    earnings.Mult(cycleSeconds);

                    b.LastProduction = (b.LastProduction + (cyclesCompleted * cycleSeconds));

                    Analytics.Session.CashGainedPassive.Add(earnings);
                    Player.Cash.Add(earnings);

                    LastEarnings.Add(earnings);

                    Engine.Distributor.OnProduction(new ProductionData(b, earnings));
                }
            }

            // Listeners are notified once per call, and only when something was earned.
            if (LastEarnings.Compare(0L) > 0)
            {
                Engine.Distributor.OnEconomyUpdate();
            }
        }

        /// <summary>
        /// Sum of the per-second earn rates of all the given player's businesses.
        /// </summary>
        public BigInt CalculatePlayerEarningsPerSecond(PlayerData player)
        {
            BigInt earnings = new BigInt(0L);
            for (int i = 0; i < player.Businesses.Count; i++)
            {
                earnings.Add(EarnRate(player.Businesses[i]));
            }

            return earnings;
        }


        /// <summary>
        /// The same sum limited to one market, skipping businesses whose key is 0.
        /// </summary>
        public BigInt CalculatePlayerEarningsPerSecond(PlayerData player, int areaCode)
        {
            BigInt earnings = new BigInt(0L);
            for (int i = 0; i < player.Businesses.Count; i++)
            {
                if ((player.Businesses[i].MarketCode == areaCode && player.Businesses[i].Key != 0))
                {
                    earnings.Add(EarnRate(player.Businesses[i]));
                }
            }

            return earnings;
        }

        public void AddCustomers(long reward)
        {
            Player.Customers += reward;
            Engine.Distributor.OnEconomyUpdate();
        }

        /// <summary>
        /// Free hard currency also raises the cumulative free counter and is logged with empty
        /// product, offer and transaction fields.
        /// </summary>
        public void AddHardCurrencyFree(long reward, string source)
        {
            Player.HardCurrencyFree += reward;
            Player.CumulativeHardCurrencyFree += reward;
            HardCurrencyGainAnalyticsLog(reward, false, "", "", "", 0, source, "");
            Engine.Distributor.OnEconomyUpdate();
        }

        public void AddHardCurrencyPaid(long amount, string product_id, string transaction_id, string offer_id, int discount, string source)
        {
            Player.HardCurrencyPaid += amount;
            Player.CumulativeHardCurrencyPaid += amount;
            HardCurrencyGainAnalyticsLog(amount, true, product_id, offer_id, transaction_id, discount, source, "");
            Engine.Distributor.OnEconomyUpdate();
        }

        private void HardCurrencyGainAnalyticsLog(long amount, bool paid, string product_id, string offer_id, string transaction_id, int discount, string source, string target)
        {
            if (Analytics.Enabled)
            {
                Analytics.Event(AnalyticsEventType.ECONOMY_CURRENCY_GAINED);
                Analytics.AddParameter("source_id", source);
                Analytics.AddParameter("target_id", target);
                Analytics.AddParameter("product_id", product_id);
                Analytics.AddParameter("offer_id", offer_id);
                Analytics.AddParameter("transaction_id", transaction_id);
                Analytics.AddParameter("discount", discount);
                Analytics.AddParameter("currency_id", "hardcurrency");
                Analytics.AddParameter("total_amount", amount);
                Analytics.AddParameter("free_amount", paid ? 0L : amount);
                Analytics.AddParameter("paid_amount", paid ? amount : 0L);
                Analytics.AddParameter("currency_total_balance", Player.HardCurrency);
                Analytics.AddParameter("currency_free_balance", Player.HardCurrencyFree);
                Analytics.AddParameter("currency_paid_balance", Player.HardCurrencyPaid);
                Analytics.AddParameter("currency_cumulative_total", Player.CumulativeHardCurrencyFree + Player.CumulativeHardCurrencyPaid);
                Analytics.AddParameter("currency_cumulative_free", Player.CumulativeHardCurrencyFree);
                Analytics.AddParameter("currency_cumulative_paid", Player.CumulativeHardCurrencyPaid);
                Analytics.Write();
            }
        }

        public void AddInnovationTokens(long reward)
        {
            Player.InnovationTokens += reward;
        }

        public void AddMarketPurchaseTokens(int reward)
        {
            Player.MarketPurchaseTokens += reward;
            Engine.Distributor.OnEconomyUpdate();
        }

        /// <summary>
        /// Credits every recent purchase whose product ID matches an IAP row and removes it from
        /// RecentPurchases; entries with no match stay in the list for a later call.
        /// </summary>
        public List<IapConfigurationRow> CheckPurchases()
        {
            List<IapConfigurationRow> purchased_iaps = new List<IapConfigurationRow>();

            if (Engine.Player.RecentPurchases == null)
            {
                return purchased_iaps;
            }

            // Walks backwards so that RemoveAt(i) does not shift entries not yet visited.
            for (int i = Engine.Player.RecentPurchases.Count - 1; i >= 0; i--)
            {
                if (PurchaseHardCurrencyIap(Engine.Player.RecentPurchases[i].ProductID))
                {
                    purchased_iaps.Add(IapConfiguration.GetConfig(Engine.Player.RecentPurchases[i].ProductID));
                    Engine.Player.RecentPurchases.RemoveAt(i);
                }
            }

            return purchased_iaps;
        }

        /// <summary>
        /// Credits the hard currency of the first row whose Id equals the product ID; when no row
        /// matches, it returns false and credits nothing.
        /// </summary>
        private bool PurchaseHardCurrencyIap(string id)
        {
            foreach (IapConfigurationRow row in IapConfiguration.Iaps)
            {
                if (row.Id.Equals(id))
                {
                    Analytics.Session.HardCurrencyGainedPurchased += row.HardCurrency;

                    AddHardCurrencyPaid(row.HardCurrency, id, "ADD_TRANSACTION_ID", "", 0, "iapshop");

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Spends only when the balance covers the whole amount; otherwise nothing changes and
        /// false is returned.
        /// </summary>
        public bool RemoveHardCurrency(long amount, string source, string target)
        {
            if (Player.HardCurrency >= amount)
            {   
                ConsumeHardCurrency(amount, source, target);
                Engine.Distributor.OnEconomyUpdate();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes paid currency first and free currency for the remainder. With 3 paid, 10 free and
        /// an amount of 5, paid drops to 0 and free to 8, and 3 paid and 2 free are logged.
        /// </summary>
        private void ConsumeHardCurrency(long amount, string source, string target)
        {
            long paid = 0;
            long free = 0;

            if (Player.HardCurrencyPaid >= amount)
            {
                paid = amount;
                Player.HardCurrencyPaid -= amount;
                amount = 0;

                Analytics.Session.HardCurrencySpentPurchased += paid;
            }
            else
            {
                paid = Player.HardCurrencyPaid;
                amount -= Player.HardCurrencyPaid;
                Player.HardCurrencyPaid = 0;
                Analytics.Session.HardCurrencySpentPurchased += paid;
            }

            // Here amount is the part the paid balance did not cover.
            if (Player.HardCurrencyFree >= amount)
            {
                free = amount;
                Player.HardCurrencyFree -= amount;

                Analytics.Session.HardCurrencySpentOther += free;
            }
            else
            {
                free = Player.HardCurrencyFree;
                Analytics.Session.HardCurrencySpentOther += Player.HardCurrencyFree;
                Player.HardCurrencyFree = 0;
            }

            if(Analytics.Enabled)
            {
                Analytics.Event(AnalyticsEventType.ECONOMY_CURRENCY_USED);
                Analytics.AddParameter("source_id", source);
                Analytics.AddParameter("target_id", target);
                Analytics.AddParameter("currency_id", "hardcurrency");
                Analytics.AddParameter("total_amount", paid + free);
                Analytics.AddParameter("free_amount", free);
                Analytics.AddParameter("paid_amount", paid);
                Analytics.AddParameter("currency_total_balance", Player.HardCurrency);
                Analytics.AddParameter("currency_free_balance", Player.HardCurrencyFree);
                Analytics.AddParameter("currency_paid_balance", Player.HardCurrencyPaid);
                Analytics.Write();
            }
            
        }


        public void AddCash(BigInt reward)
        {
            Player.Cash.Add(reward);
            Engine.Distributor.OnEconomyUpdate();
        }

        /// <summary>
        /// Leaves cash unchanged and returns false when cash is below amount.
        /// </summary>
        public bool RemoveCash(BigInt amount)
        {
            if (Player.Cash.Compare(amount) >= 0)
            {
                Analytics.Session.CashSpent.Add(amount);
                Player.Cash.Sub(amount);
                Engine.Distributor.OnEconomyUpdate();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns Sea or Land from the first owned neighbour in the adjacency list, so when owned
        /// neighbours of both kinds exist, the list order decides. Returns None when no neighbour
        /// is owned or the player owns no market.
        /// </summary>
        public ConnectionType GetConnectionToArea(int code)
        {
            if (Player.Markets.Count == 0)
            {
                return ConnectionType.None;
            }

            List<AreaAdjacencyMap.EdgeData> neighbours = m_areaAdjacencyMap.GetNeighbours(code);

            for (int i = 0; i < neighbours.Count; i++)
            {
                AreaData area = Player.GetAreaData(neighbours[i].Destination);

                if (area != null)
                {
                    return neighbours[i].Sea ? ConnectionType.Sea : ConnectionType.Land;
                }
            }

            return ConnectionType.None;
        }

        /// <summary>
        /// Smallest distance multiplier from any owned market to code; seaRoute reports that route,
        /// and ties keep the earlier market. Returns 0 with no markets, and 99 when every distance
        /// is 99 or more.
        /// </summary>
        public int ShortestDistanceToArea(int code, out bool seaRoute)
        {
            seaRoute = false;
            int shortest = 99;

            if (Player.Markets.Count == 0)
            {
                return 0;
            }

            for (int i = 0; i < Player.Markets.Count; i++)
            {
                bool sea;
                int distance = m_areaAdjacencyMap.GetDistanceMultiplier(Player.Markets[i].Code, code, out sea);

                if (distance < shortest)
                {
                    shortest = distance;
                    seaRoute = sea;
                }
            }

            return (shortest);
        }

        public bool OwnsArea(int areacode)
        {
            for (int i = 0; i < Player.Markets.Count; i++)
            {
                if (Player.Markets[i].Code == areacode)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sums the levels of the player's businesses in the area; businesses at levels 2, 5 and 1
        /// give 8.
        /// </summary>
        public int GetAreaNumberOfBusinessLevels(int areaCode)
        {
            int numberOfLevels = 0;
            foreach (Area area in Markets.Areas)
            {
                if (area.Code == areaCode)
                {
                    foreach (Business business in area.Businesses)
                    {
                        if (OwnsBusiness(area, business))
                        {
                            numberOfLevels += GetBusinessData(business.Key).Level;
                        }
                    }
                }
            }
            return numberOfLevels;
        }

        public bool OwnsBusiness(int market, int business)
        {
            Area marketArea = GetAreaWithCode(market);
            return OwnsBusiness(marketArea, marketArea.Businesses[business]);
        }


        /// <summary>
        /// Requires both the market and a business record for the slot.
        /// </summary>
        public bool OwnsBusiness(Area area, Business business)
        {
            if (!OwnsArea(area.Code))
            {
                return false;
            }

            return !(GetBusinessData(business.Key) == null);
        }

        /// <summary>
        /// Needs an unowned market, bordering an owned one unless no market is owned yet, and at
        /// least one token.
        /// </summary>
        public bool PurchaseMarket(int areaCode)
        {
            if (!OwnsArea(areaCode))
            {
                if (GetConnectionToArea(areaCode) != ConnectionType.None || Player.Markets.Count == 0)
                {
                    if (Player.MarketPurchaseTokens > 0)
                    {
                        // The purchase order is the number of markets owned before this one, so
                        // the first market gets order 0 and becomes Player.Markets[0], which Data
                        // treats as the tutorial market.
                        AreaData area = new AreaData(areaCode, Player.Markets.Count);
                        Player.MarketPurchaseTokens -= 1;
                        CachedMarketCostVersion++;
                        Player.Markets.Add(area);
                        Engine.Distributor.OnEconomyUpdate();
                        Engine.Distributor.OnPurchaseMarket(area);
                        Analytics.Event(AnalyticsEventType.EXPERIENCE_MARKET_UNLOCK).AddPlayerState().Write();
                        return (true);
                    }
                }
            }

            return (false);
        }

        /// <summary>
        /// Adds the reward, then caps the total at MaxShields: 3 shields, a reward of 5 and a cap
        /// of 6 give 6.
        /// </summary>
        public void AddShields(int reward)
        {
            Player.Shields += reward;
            Player.Shields = Math.Min(GameConfiguration.MaxShields, Player.Shields);

            Engine.Distributor.OnEconomyUpdate();
        }

        public void RemoveStolenCustomers(long stolen)
        {
            // Stealing more than the player has takes only what there is: 500 stolen from 300
            // takes 300 and leaves 0.
            if (stolen > Player.Customers)
            {
                stolen = Player.Customers;
            }

            Analytics.Session.CustomersStolen += stolen;
            Player.Customers -= stolen;
            Engine.Distributor.OnEconomyUpdate();
        }

        /// <summary>
        /// Does nothing when the player has no shields.
        /// </summary>
        public void RemoveShield()
        {
            if (Player.Shields > 0)
            {
                Player.Shields -= 1;
                Engine.Distributor.OnEconomyUpdate();
            }
        }

        // Notifications

        public int CountBusinessesWithName(string businessName)
        {
            // Counts configuration slots in all areas that have this name, owned or not.
            int n_instances = 0;

            foreach (Area area in Markets.Areas)
            {
                foreach (Business business in area.Businesses)
                {
                    if (business.Name.Equals(businessName))
                    {
                        n_instances++;
                    }
                }
            }

            return n_instances;
        }

        /// <summary>
        /// Counts every affordable upgrade, level-ups included, plus every affordable purchase in
        /// all areas; an unowned market that can be bought counts once.
        /// </summary>
        public int CountAvailableUpgrades()
        {
            int available = 0;
            foreach (BusinessData b in Player.Businesses)
            {
                if (CanUpgrade(b))
                {
                    available++;
                }
            }

            foreach (Area a in Markets.Areas)
            {
                available += CountAvailablePurchases(a);
            }

            return available;
        }


        public int CountAvailableUpgrades(Area area)
        {
            int available = 0;
            foreach (BusinessData b in Player.Businesses)
            {
                // Leaves out upgrades whose next level is a major upgrade. CountAvailableLevelUps
                // counts exactly those, and CountAvailableUpgradesOrLevelUps counts both kinds.
                if (b.MarketCode == area.Code && CanUpgrade(b) && !BusinessLevels.IsMajorUpgrade(b.Level + 1))
                {
                    available++;
                }
            }

            return available + CountAvailablePurchases(area);
        }

        public int CountAvailableUpgradesOrLevelUps(Area area)
        {
            int available = 0;
            foreach (BusinessData b in Player.Businesses)
            {
                if (b.MarketCode == area.Code && CanUpgrade(b))
                {
                    available++;
                }
            }

            return available + CountAvailablePurchases(area);
        }


        public int CountAvailableLevelUps(Area area)
        {
            int available = 0;
            foreach (BusinessData b in Player.Businesses)
            {
                if (b.MarketCode == area.Code && CanUpgrade(b) && BusinessLevels.IsMajorUpgrade(b.Level + 1))
                {
                    available++;
                }
            }

            return available;
        }

        /// <summary>
        /// For an owned market, counts the unowned businesses the player can afford now; for an
        /// unowned market, counts 1 when the market itself can be bought.
        /// </summary>
        public int CountAvailablePurchases(Area area)
        {
            int available = 0;

            if (OwnsArea(area.Code))
            {
                for (int i = 0; i < area.Businesses.Count; i++)
                {
                    Business business = area.Businesses[i];

                    if (!OwnsBusiness(area, business) && CanPurchase(area, business))
                    {
                        available++;
                    }
                }
            }
            else if (CanPurchase(area))
            {
                available++;
            }

            return available;
        }

        /// <summary>
        /// Counts unowned business slots in owned markets, whether or not the player can afford
        /// them.
        /// </summary>
        public int CountBusinessPurchasesAvailable()
        {
            int available = 0;
            foreach (Area area in Markets.Areas)
            {
                if (!OwnsArea(area.Code))
                {
                    continue;
                }

                for (int i = 0; i < area.Businesses.Count; i++)
                {
                    Business business = area.Businesses[i];

                    if (!OwnsBusiness(area, business))
                    {
                        available++;
                    }
                }
            }

            return available;
        }

        /// <summary>
        /// Counts businesses below their maximum level whose next step costs cash, using the cached
        /// cost.
        /// </summary>
        public int CountBusinessUpgradesAvailable()
        {
            int available = 0;
            foreach (BusinessData b in Player.Businesses)
            {
                Business business = GetBusiness(b);

                if (b.Level < MaxBusinessLevel(business))
                {
                    if (UpgradeCashCost(b).Compare(0L) > 0)
                    {
                        available++;
                    }
                }
            }

            return available;
        }

        /// <summary>
        /// Counts businesses below their maximum level whose next step costs customers.
        /// </summary>
        public int CountBusinessLevelUpsAvailable()
        {
            int available = 0;
            foreach (BusinessData b in Player.Businesses)
            {
                Business business = GetBusiness(b);

                if (b.Level < MaxBusinessLevel(business))
                {
                    if (UpgradeCustomerCost(b) > 0)
                    {
                        available++;
                    }
                }
            }

            return available;
        }


        // Returns the customers spent so far on the businesses of a market (excluding market purchase)
        public long CalculateCustomersInMarket(int marketCode)
        {
            // Rebuilds the total from the current formulas rather than from history. A business at
            // level 3 adds its purchase cost plus the upgrade costs at levels 1 and 2, all at
            // today's multipliers and perks.
            long customers = 0;
            foreach (BusinessData bd in Player.Businesses)
            {
                if (bd.MarketCode == marketCode)
                {
                    // A copy is levelled so the player's record stays unchanged, and the Calculate
                    // method is called directly because the caches are keyed by the real
                    // business's current level.
                    BusinessData preview = new BusinessData(bd);
                    customers += PurchaseCustomerCost(GetAreaWithCode(preview.MarketCode), GetBusiness(preview));

                    for (int level = 1; level < bd.Level; level++)
                    {
                        preview.Level = level;
                        customers += CalculateUpgradeCustomerCost(preview);
                    }
                }
            }

            return customers;
        }

        /// <summary>
        /// The level a business reaches by upgrading until the costs added up reach the cash
        /// target or pass the customer target (the upgrade that does so included), or it is at its
        /// maximum. totalCash and totalCustomers are those costs.
        /// </summary>
        public int UpgradeLevelTargetForCost(BusinessData business, BigInt targetCash, long targetCustomers, out BigInt totalCash, out long totalCustomers)
        {
            totalCash = new BigInt(0L);
            totalCustomers = 0;

            // Works on a copy so the real business and the cost caches are unchanged; the uncached
            // Calculate methods price each intermediate level.
            BusinessData preview = new BusinessData(business);
            int maxLevel = MaxBusinessLevel(GetBusiness(business));

            // With a cash target of 100 and steps costing 40, 50 and 60, the totals run 40, 90 and
            // then 150, at which point the loop stops, three levels up. Customers keep going while
            // the total is at most the target, so the step that passes it is included.
            while (preview.Level < maxLevel && totalCash.Compare(targetCash) < 0 && totalCustomers <= targetCustomers)
            {
                totalCash.Add(CalculateUpgradeCashCost(preview));
                totalCustomers += CalculateUpgradeCustomerCost(preview);
                preview.Level++;
            }

            return preview.Level;
        }

        /// <summary>
        /// Time advances through StepTimeTo; this override leaves the model unchanged.
        /// </summary>
        public override void StepTo(long timestamp)
        {
        }
    }
}
