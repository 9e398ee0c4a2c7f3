/*
 * Handles industry perks. It buys a random perk with innovation tokens or hard currency, adds or
 * levels it in PlayerData, and turns owned perks into per-business percentage multipliers for
 * revenue, cash discount and customer discount. A seeded generator picks perks by rarity weight
 * and writes its seed back to Player.PerkSeed. Multipliers are cached in Engine.Cache per business
 * key; AddPerk clears that cache and then has the economy recalculate earnings, so any perk change
 * must go through AddPerk for the cached values to stay current.
 */
using System;
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// The class that controls the way the industry perks are added, 
    /// upgraded and calculated.
    /// </summary>
    public class PerkModel : ModelBase
    {
        /// <summary>
        /// Seeded from Player.PerkSeed, and each draw is followed by storing GetSeed back on the
        /// player.
        /// </summary>
        private IGameRandom m_random;

        public PerkModel(Engine engine)
            : base(engine)
        {
            m_random = new GameRandom(Player.PerkSeed);
        }

        #region Properties

        public PerkDataConfiguration PerkConfiguration
        {
            get
            {
                return Config.PerkDataConfiguration;
            }
        }
        #endregion

        #region Public methods

        public PerkData GetPerkData(int id)
        {
            foreach (var p in Player.Perks)
            {
                if (p.Id == id)
                {
                    return p;
                }
            }
            return null;
        }

        public Perk GetPerkConfiguration(int id)
        {
            foreach (var p in PerkConfiguration.Perks)
            {
                if (p.Id == id)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// The id is ignored, because every perk shares the one configured maximum level.
        /// </summary>
        public int GetPerkMaxLevel(int id)
        {
            return Config.GameConfiguration.PerkMaxLevel;
        }

        /// <summary>
        /// The weight comes from the first PerkProbabilities row with the same rarity, and a rarity
        /// with no row gets a weight of 0.
        /// </summary>
        private int GetPerkProbabilityWeight(Perk p)
        {
            foreach (var w in PerkConfiguration.PerkProbabilities)
            {
                if (p.Rarity == w.Rarity)
                {
                    return w.Weight;
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds one weight per configured perk in table order, so the index returned by
        /// DistributedProbability maps straight back into PerkConfiguration.Perks. For example, two
        /// perks of a rarity weighted 70 and one of a rarity weighted 30 give the weights 70, 70,
        /// 30.
        /// </summary>
        public int GetRandomPerkId()
        {
            var probabilities = new List<int>();
            foreach (var p in PerkConfiguration.Perks)
            {
                probabilities.Add(GetPerkProbabilityWeight(p));
            }
            int row = m_random.DistributedProbability(probabilities);

            Player.PerkSeed = m_random.GetSeed();

            return PerkConfiguration.Perks[row].Id;
        }

        public int AddRandomPerk()
        {
            var id = GetRandomPerkId();
            AddPerk(id);
            return id;
        }

        /// <summary>
        /// The cost is taken before the perk is rolled, so if the player cannot pay, id stays -1
        /// and no operation is recorded. The operation records 1 for tokens and 2 for hard
        /// currency, and OperationPlayback reads it back as tokens only when it is 1.
        /// </summary>
        public bool PurchaseRandomPerk(out int id, IndustryPerkCostType costType)
        {
            id = -1;
            switch (costType)
            {
                case IndustryPerkCostType.InnovationTokens:
                    if (Player.InnovationTokens < Config.GameConfiguration.PerkTokenCost)
                        return false;
                    Player.InnovationTokens -= Config.GameConfiguration.PerkTokenCost;
                    break;
                case IndustryPerkCostType.HardCurrency:
                    const string category = "perk";
                    const string item = "gacha_perk";
                    if (!Engine.Economy.RemoveHardCurrency(Config.GameConfiguration.PerkHardCurrencyCost, category, item))
                        return false;
                    break;
            }

            id = AddRandomPerk();
            Engine.AddOperation(Operation.OperationType.PurchasePerk, costType == IndustryPerkCostType.InnovationTokens ? 1 : 2);

            return true;
        }

        /// <summary>
        /// A perk the player already owns gains one level, up to PerkMaxLevel; at the cap nothing
        /// changes and no event fires. A new perk is appended as new PerkData(id). The cache is
        /// cleared first, even when nothing else changes, so the earnings update reads freshly
        /// computed multipliers.
        /// </summary>
        public void AddPerk(int id)
        {
            Engine.Cache.ClearPerkCache();

            // Existing perk
            var found = false;
            foreach (var p in Player.Perks)
            {
                if (p.Id == id)
                {
                    found = true;
                    if (p.Level < Config.GameConfiguration.PerkMaxLevel)
                    {
                        p.Level++;
                        Economy.UpdateAllEarnings();
                        Engine.Distributor.OnIndustryPerkUpdated(p);
                    }
                    break;
                }
            }

            if (!found)
            {
                var perk = new PerkData(id);
                Player.Perks.Add(perk);

                Economy.UpdateAllEarnings();
                Engine.Distributor.OnIndustryPerkUpdated(perk);
            }
        }

        /// <summary>
        /// Sums Amount[j] times the owned level for every slot j whose effect matches and whose
        /// group covers the business, so a level-3 perk with a matching slot of 5 adds 15. Groups,
        /// Effects and Amount are indexed together and must be the same length. Callers pass only
        /// perks the player owns, which is what lets GetPerkData find a level.
        /// </summary>
        private int GetBoostForBusiness(Perk perk, PerkEffect type, int businessKey)
        {
            int boost = 0;		
            for (int j = 0; j < perk.Effects.Length; j++)
            {
                if (perk.Effects[j] == type && IsBusinessPartOfPerkGroup(perk.Groups[j], businessKey))
                {
                    var pd = GetPerkData(perk.Id);

                    boost += perk.Amount[j] * pd.Level;
                }
            }
            return boost;
        }

        // can be business name or synergy name
        private bool IsBusinessPartOfPerkGroup(string group, int businessKey)
        {
            // A group matches when it is "Global", the business key written as an integer, the
            // name of the business's area, or the name of a synergy whose business list contains
            // the key. The checks run in that order and the first match wins.
            if (group == "Global")
                return true;

            // Non-numeric group names make Int32.Parse throw, and the exception is swallowed so
            // the name checks below still run.
            try
            {
                var groupKey = Int32.Parse(group);
                if (groupKey == businessKey) return true;
            }
            catch
            {
            }

            // GetAreaWithKey's result is used without a null check, so every business key passed
            // in must belong to an area.
            var area = Economy.GetAreaWithKey(businessKey);
            if (area.Name == group)
                return true;

            // Check if synergy is part of the perk group
            foreach (var s in Engine.Synergies.SynergyConfiguration.Synergies)
            {
                if (group == s.Name && s.BusinessList.Contains(businessKey))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Starts at 100 percent and adds each owned perk's revenue boost, so boosts of 10 and 15
        /// give 125. The result is cached per business until AddPerk clears the cache.
        /// </summary>
        public int GetRevenueIncreaseMultiplier(int businessKey)
        {
            if (Engine.Cache.PerkRevenueMultiplier.Contains(businessKey))
                return Engine.Cache.PerkRevenueMultiplier.Get(businessKey);

            var percentMultiplier = 100;
            foreach (var p in Player.Perks)
            {
                var perk = GetPerkConfiguration(p.Id);
                // An owned perk that is missing from the configuration contributes nothing.
                if (perk != null)
                {
                    percentMultiplier += GetBoostForBusiness(perk, PerkEffect.REVENUE, businessKey);
                }
            }

            Engine.Cache.PerkRevenueMultiplier.Set(businessKey, percentMultiplier);
            return percentMultiplier;
        }

        /// <summary>
        /// Starts at 100 and subtracts each cash-discount boost, so boosts of 10 and 15 give 75.
        /// The value is not clamped and goes to zero or below once the boosts reach 100.
        /// </summary>
        public int GetUpgradeCashDiscountMultiplier(int businessKey)
        {
            if (Engine.Cache.PerkCashDiscount.Contains(businessKey))
                return Engine.Cache.PerkCashDiscount.Get(businessKey);

            int percentMultiplier = 100;
            foreach (var p in Player.Perks)
            {
                var perk = GetPerkConfiguration(p.Id);
                if (perk != null)
                {
                    percentMultiplier -= GetBoostForBusiness(perk, PerkEffect.CASHDISCOUNT, businessKey);
                }
            }

            Engine.Cache.PerkCashDiscount.Set(businessKey, percentMultiplier);
            return percentMultiplier;
        }

        /// <summary>
        /// Works like the cash discount, but for CUSTOMERDISCOUNT effects, and is cached separately
        /// in PerkCustomerDiscount.
        /// </summary>
        public int GetCustomerDiscountMultiplier(int businessKey)
        {
            if (Engine.Cache.PerkCustomerDiscount.Contains(businessKey))
                return Engine.Cache.PerkCustomerDiscount.Get(businessKey);

            var percentMultiplier = 100;
            foreach (var p in Player.Perks)
            {
                var perk = GetPerkConfiguration(p.Id);
                if (perk != null)
                {
                    percentMultiplier -= GetBoostForBusiness(perk, PerkEffect.CUSTOMERDISCOUNT, businessKey);
                }
            }

            Engine.Cache.PerkCustomerDiscount.Set(businessKey, percentMultiplier);
            return percentMultiplier;
        }

        /// <summary>
        /// Left empty, and Engine.StepTime does not call it.
        /// </summary>
        public override void StepTo(long timestamp)
        {
        }

        #endregion

        public enum IndustryPerkCostType
        {
            InnovationTokens,
            HardCurrency,
        }
    }
}
