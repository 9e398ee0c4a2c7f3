/*
 * Runs the spinner wheel: a seeded random source picks a sector by weight, the reward for that
 * sector is worked out, and then it is paid out. Spin calls PickWinningSector, which also runs
 * CalculateRewardValue and stores RewardValue, CashRewardValue and ChanceRewardType. It then calls
 * CheckForLitSector and finally GiveReward, which pays from those stored values, so this order
 * must hold. After each draw the random seed is written back to Player.SpinSeed. Lit jackpot
 * sectors build up in Player.SpinnerJackpotSectors until CollectJackpot draws a campaign and
 * clears them. Spins come back through AwardSpins over time, through purchase, or from Respin
 * sectors.
 */
using System;
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    public class SpinnerModel : ModelBase
    {
        /// <summary>
        /// Table chosen by name. It is used whenever no boost is active, and
        /// IsJackpotReadyToCollect always measures against it.
        /// </summary>
        private SpinnerConfiguration      m_currentSpinnerConfiguration;
        /// <summary>
        /// Table used instead of the current one while Player.SpinnerBoostActive is set.
        /// </summary>
        private SpinnerConfiguration      m_boostedSpinnerConfiguration;
        /// <summary>
        /// Draw source for sectors, chance rows and jackpot campaigns. It is seeded from
        /// Player.SpinSeed, and every draw writes its new seed back there.
        /// </summary>
        private IGameRandom               m_random;
        /// <summary>
        /// Set only when a Chance sector draws a Cash row. Any other outcome leaves the value from
        /// an earlier spin in place.
        /// </summary>
        public BigInt                     CashRewardValue;
        /// <summary>
        /// Forced result for the next PickWinningSector call. The value -1 means none, and the
        /// forced value is consumed after one use.
        /// </summary>
        private int                       m_debugWinningSector = -1;


        #region Constructor
        public SpinnerModel(Engine engine) : base(engine)
        {
            MarketingCampaigns = Config.MarketingCampaignConfiguration;

            //------

            if (String.IsNullOrEmpty(Player.SpinnerConfiguration) || !SpinnerConfigurations.ContainsKey(Player.SpinnerConfiguration))
            {
                // The "spinner.csv" table is used when the stored name is empty or unknown. If
                // that key is missing as well, the dictionary indexer throws KeyNotFoundException.
                m_currentSpinnerConfiguration = SpinnerConfigurations["spinner.csv"];
            }
            else
            {
                m_currentSpinnerConfiguration = SpinnerConfigurations[Player.SpinnerConfiguration];
            }

            // The boosted table is taken once from configuration. Unlike the current table,
            // SetSpinnerConfiguration cannot replace it.
            m_boostedSpinnerConfiguration   = this.Engine.Configuration.BoostSpinnerConfiguration;

            //------

            m_random                        = new GameRandom(Player.SpinSeed);

            //-----

            if (Player.SpinnerJackpotSectors == null)
            {
                // Makes sure the list is never null, so CheckForLitSector can add to it and
                // IsSectorLit can loop over it.
                Player.SpinnerJackpotSectors = new List<int>();
            }
        }
        #endregion


        #region Properties
        public MarketingCampaignConfiguration MarketingCampaigns {get; private set;}
        #endregion


        #region Update
        public override void        StepTo(long timestamp)
        {
        }
        #endregion


        #region Configuration
        private Dictionary<string, SpinnerConfiguration> SpinnerConfigurations
        {
            get {return this.Engine.Configuration.SpinnerConfigurations;}
        }

        //-------

        public SpinnerConfiguration                     SpinnerConfig
        {
            // Because this switches on the boost flag, PickWinningSector, CalculateRewardValue and
            // GiveReward all index the same table as long as the flag does not change between
            // them.
            get {return Player.SpinnerBoostActive ? m_boostedSpinnerConfiguration : m_currentSpinnerConfiguration;}
        }

        //-----

        public long                 RewardValue     {get; private set;}
        /// <summary>
        /// Null after any non-Chance sector, so GiveReward only looks at it for Chance wins.
        /// </summary>
        public string               ChanceRewardType {get; private set;}
        #endregion


        public void SetSeed(int seed)
        {
            // Player.SpinSeed is not updated here; it changes on the next draw.
            m_random.SetSeed(seed);
        }


        /// <summary>
        /// Returns false and keeps the current table when the name is not configured. The boosted
        /// table is never affected.
        /// </summary>
        public bool SetSpinnerConfiguration(string configName)
        {
            if (SpinnerConfigurations.ContainsKey(configName))
            {
                m_currentSpinnerConfiguration   = SpinnerConfigurations[configName];
                return true;
            }

            return false;
        }


        public void SetRandomImplementation(IGameRandom random)
        {
            // The next draw writes this source's seed into Player.SpinSeed.
            m_random                        = random;
        }


        #region Spin
        /// <summary>
        /// Returns false with winSector -1 and sectorLit false when the player has no spins and no
        /// boost. In that case nothing changes.
        /// </summary>
        public bool Spin(out int winSector, out bool sectorLit)
        {
            winSector = -1;
            sectorLit = false;

            if (Player.Spins > 0 || Player.SpinnerBoostActive)
            {
                // This is read before PickWinningSector clears it, so OnSpin receives the forced
                // sector, or -1 if there was none.
                int priorDebugWinningSector = m_debugWinningSector;

                winSector                   = PickWinningSector();

                // The boost flag is checked before GiveReward can set or clear it. A boosted spin
                // costs nothing even when the result ends the boost.
                if (!Player.SpinnerBoostActive)
                {
                    RemoveSpin();
                }

                // Lit state is decided before the reward. A Boost win does not light anything,
                // because IsJackpotActive is checked before that reward sets the boost flag.
                sectorLit = CheckForLitSector(winSector);
                // The counter rises on every spin, boosted ones included, until ClaimJackpotReward
                // resets it.
                Player.SpinsWithoutJackpot++;

                GiveReward(winSector);

                EventDistributor.OnSpin(winSector, priorDebugWinningSector);

                return true;
            }

            return false;
        }
        #endregion


        public bool PurchaseSpinRefill()
        {
            // The refill is only granted if the hard-currency charge succeeds.
            if (Economy.RemoveHardCurrency(GameConfiguration.RefillSpinsHardCurrencyCost, "spinner", "morespins"))
            {
                // Adds SpinMax on top of the current spins with no cap. For example, 3 spins with
                // a SpinMax of 10 become 13.
                AddSpins(Economy.GameConfiguration.SpinMax, true);
                Engine.AddOperation(Operation.OperationType.PurchaseSpinnerRefill);

                return true;
            }

            return false;
        }


        #region Methods
        /// <summary>
        /// Returns true only when the jackpot is active and this sector was not lit yet. Because of
        /// that, this path never adds a duplicate to the list.
        /// </summary>
        private bool        CheckForLitSector(int winSector)
        {
            if (IsJackpotActive())
            {
                if (!IsSectorLit(winSector))
                {
                    Player.SpinnerJackpotSectors.Add(winSector);

                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Ready once the number of lit sectors reaches the number of rows in the current table;
        /// never ready while boosted. The SpinnerJackpotActive flag is not checked here.
        /// </summary>
        public bool         IsJackpotReadyToCollect()
        {
            if (Player.SpinnerBoostActive)          {return false;}
            if (Player.SpinnerJackpotSectors == null)   {return false;}
            if (Player.SpinnerJackpotSectors.Count < m_currentSpinnerConfiguration.Data.Count)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Active only when the player flag is set and no boost is running, so lighting stops
        /// during boosted spins.
        /// </summary>
        public bool IsJackpotActive()
        {
            if (Player.IsFlagSet(PlayerFlags.SpinnerJackpotActive) == false)  {return false;}
            if (Player.SpinnerBoostActive)          {return false;}

            return true;
        }


        /// <summary>
        /// A forced debug sector wins once and is then cleared. Otherwise the draw is weighted by
        /// each row's Probability, listed in row order so the index it returns is the row index.
        /// The seed is written back on both paths. Because the reward values are computed here,
        /// calling this outside Spin still changes them and moves the seed forward.
        /// </summary>
        public int          PickWinningSector()
        {
            int         result          = 0;

            if (m_debugWinningSector >= 0)
            {
                result                  = m_debugWinningSector;
                m_debugWinningSector    = -1;
            }
            else
            {
                List<int>   probabilities   = new List<int>();

                foreach (SpinnerDataRow row in SpinnerConfig.Data)
                {
                    probabilities.Add(row.Probability);
                }

                result                      = m_random.DistributedProbability(probabilities);
            }

            //----

            Player.SpinSeed                 = m_random.GetSeed();

            CalculateRewardValue(result);

            return result;
        }


        public int CalculateSpinsPerHour()
        {
            // Spins per hour, truncated to int. For example, a 15-minute interval and an amount of
            // 2 give 60 × (1/15) × 2 = 8, and a 7-minute interval with amount 1 gives 8.57, which
            // becomes 8.
            return (int)((60f * (1f / Engine.Configuration.GameConfiguration.SpinRewardIntervalMinutes)) * Engine.Configuration.GameConfiguration.SpinRewardAmount);
        }


        /// <summary>
        /// The customers and the cash one spin of the current table gives on average: Customer
        /// sectors and the Cash rewards of the Chance sector, weighted by Probability and by the
        /// chance rows the player's level can draw.
        /// </summary>
        public void         CalculateAverageReward(out long customers, out BigInt cash)
        {
            long        probabilitySum  = 0;
            long        customerSum     = 0;
            BigInt      cashSum         = new BigInt(0L);
            // Computed once, because every Chance row gets the same average draw.
            BigInt      chanceCash      = AverageChanceCash();

            foreach (SpinnerDataRow row in SpinnerConfig.Data)
            {
                // Every row's probability counts toward the total, so sectors that give neither
                // customers nor cash pull both averages down.
                probabilitySum += row.Probability;

                if (row.Sector == "Customer")
                {
                    // The doubler is not applied here, unlike in CalculateRewardValue.
                    customerSum += row.Probability * row.Value;
                }
                else if (row.Sector == "Chance")
                {
                    cashSum.Add(new BigInt(chanceCash).Mult((long)row.Probability));
                }
            }

            // Integer division truncates, and an empty table gives zero. For example, Customer
            // (probability 50, value 10) plus Respin (probability 50) gives 500 / 100 = 5.
            customers   = probabilitySum > 0 ? customerSum / probabilitySum : 0;
            cash        = probabilitySum > 0 ? cashSum.Div(new BigInt(probabilitySum)) : new BigInt(0L);
        }


        /// <summary>
        /// Average cash of one Chance sector hit, over the rows PickRandomRow could draw: those of
        /// the highest level not above the player's.
        /// </summary>
        private BigInt      AverageChanceCash()
        {
            int         level           = -1;
            // Assumes ChanceData is sorted by ascending level. The loop stops at the first row
            // above the player's level, so level ends as the last level at or below it; for
            // example, levels 1,1,5,5,10 with player level 7 give 5.
            foreach (ChanceSectorDataRow row in SpinnerConfig.ChanceData)
            {
                if (row.GetLevel() > Player.Level)  {break;}
                // If even the first row is above the player's level, level stays -1 and only rows
                // of level -1 can match.
                level                   = row.GetLevel();
            }

            long        weightSum       = 0;
            BigInt      cashSum         = new BigInt(0L);
            foreach (ChanceSectorDataRow row in SpinnerConfig.ChanceData)
            {
                if (row.GetLevel() != level)        {continue;}
                // Rows of every type add their weight to the divisor, so non-cash rows lower the
                // average cash.
                weightSum               += row.GetWeight();
                if (row.Type == "Cash")
                {
                    // A Cash row's Value multiplies Player.Earnings, the same way
                    // CalculateRewardValue does. For example, Cash value 2 weight 1 plus
                    // HardCurrency weight 1 averages Earnings × 2 × 1 / 2 = Earnings.
                    cashSum.Add(new BigInt(Player.Earnings).Mult(row.Value * row.GetWeight()));
                }
            }

            return weightSum > 0 ? cashSum.Div(new BigInt(weightSum)) : new BigInt(0L);
        }


        private void        CalculateRewardValue(int sectorNumber)
        {
            // sectorNumber has to be a row index of the same table the sector was drawn from.
            SpinnerDataRow      row             = SpinnerConfig.Data[sectorNumber];

            if (row.Sector == "Chance")
            {
                // A second draw for Chance sectors picks the row by player level, so the seed is
                // saved again.
                ChanceSectorDataRow     chanceRow = m_random.PickRandomRow(Player.Level, SpinnerConfig.ChanceData);
                Player.SpinSeed                      = m_random.GetSeed();

                // Stored for GiveReward, which picks the payout by this type.
                ChanceRewardType                = chanceRow.Type;

                switch (chanceRow.Type)
                {
                    case "Cash":
                        // Cash pays Player.Earnings times the row Value and leaves RewardValue as
                        // it was. A type not in this switch sets no value at all.
                        CashRewardValue         = new BigInt(Player.Earnings);
                        CashRewardValue.Mult(chanceRow.Value);
                        break;

                    case "HardCurrency":
                        RewardValue             = chanceRow.Value;
                        break;

                    case "InnovationTokens":
                        RewardValue             = chanceRow.Value;
                        break;
                }
            }
            else
            {
                ChanceRewardType                    = null;

                // While the doubler is active, Customer sectors pay double; for example, a value
                // of 25 pays 50. Other sectors pay their row Value unchanged.
                if (row.Sector == "Customer" && Player.SpinnerDoublerActivated > 0)
                {
                    RewardValue = row.Value * 2;
                }
                else
                {
                    RewardValue                     = row.Value;
                }
            }
        }


        public void         AwardSpins(long timestamp)
        {
            long    secondsSinceLastSpinsRewarded   = timestamp - Player.LastSpinsRewarded;
            // Counts the whole reward intervals since the last award. The remainder is kept
            // separately so that partial progress carries over.
            int     intervals                       = (int)secondsSinceLastSpinsRewarded / (GameConfiguration.SpinRewardIntervalMinutes * 60);
            int     leftOverSeconds                 = (int)secondsSinceLastSpinsRewarded % (GameConfiguration.SpinRewardIntervalMinutes * 60);

            if (intervals > 0)
            {
                // When spins are already at or above SpinMax, nothing is added, but the timer
                // below still moves forward, so no backlog builds up while the player is full.
                if (Player.Spins < GameConfiguration.SpinMax)
                {
                    int     spinsToReward           = GameConfiguration.SpinRewardAmount * intervals;
                    
                    if (Player.Spins + spinsToReward > GameConfiguration.SpinMax)
                    {
                        // Caps the award at SpinMax. For example, 9 spins, a max of 10 and 2
                        // intervals of 1 spin each give only 1.
                        spinsToReward = GameConfiguration.SpinMax - Player.Spins;
                    }

                    AddSpins(spinsToReward, true);
                }

                // Moves forward by whole intervals only. For example, with 600-second intervals
                // and 1500 seconds elapsed, 2 intervals are paid and the mark is set 300 seconds
                // before timestamp.
                Player.LastSpinsRewarded        = timestamp - leftOverSeconds;
            }

            //-------------------

            if (Player.SpinnerDoublerActivated > 0)
            {
                // If the player has an active doubler, and enough time has passed, remove the doubler status
                long    doublerSecondsRemaining     = Player.SpinnerDoublerActivated + GameConfiguration.DoublerDuration - timestamp;

                // The doubler ends once its activation time plus DoublerDuration is no later than
                // timestamp. For example, activation at 1000 with a duration of 3600 ends at 4600;
                // the value 0 means inactive.
                if (doublerSecondsRemaining <= 0)
                {
                    Player.SpinnerDoublerActivated  = 0;
                }
            }
        }


        private bool GiveReward(int winSector)
        {
            // The value -1 is what Spin produces when it does not spin, so no reward is given.
            if (winSector == -1)
            {
                return false;
            }

            SpinnerDataRow      sector      = SpinnerConfig.Data[winSector];
            string              type        = sector.Sector;

            switch (type)
            {
                case "Customer":
                    Analytics.Session.CustomersGainedSpin += RewardValue;
                    // RewardValue already includes the doubler from CalculateRewardValue.
                    Economy.AddCustomers(RewardValue);
                    break;

                case "Respin":
                    // Bonus spins skip the spin-update event and the SpinMax cap.
                    AddSpins((int)RewardValue, false);
                    break;

                case "Steal":
                    // Only sets the status. StealModel.FindStealTargets moves it on to Selecting,
                    // and StealModel.StealFromTarget settles it.
                    Player.StealStatus  = StealingStatus.Targeting;
                    break;

                case "Shield":

                    // Customers are paid instead of a shield when shields are at their maximum, or
                    // before the StealTargetShieldFound flag has been set, which StealModel does
                    // when a steal runs into a shield.
                    if (Player.Shields >= Config.GameConfiguration.MaxShields || !Player.IsFlagSet(PlayerFlags.StealTargetShieldFound))
                    {
                        Analytics.Session.CustomersGainedSpin += Config.GameConfiguration.MaxShieldsReplacementCustomers;
                        Economy.AddCustomers(Config.GameConfiguration.MaxShieldsReplacementCustomers);
                    }
                    else
                    {
                        Economy.AddShields((int)RewardValue);
                    }

                    break;

                case "Chance":

                    // Relies on the ChanceRewardType and values set by the same spin's
                    // CalculateRewardValue.
                    switch (ChanceRewardType)
                    {
                        case "Cash":
                            Analytics.Session.CashGainedSpin.Add(CashRewardValue);
                            Economy.AddCash(CashRewardValue);
                            break;

                        case "HardCurrency":
                            Analytics.Session.HardCurrencyGainedOther += (int)RewardValue;
                            Economy.AddHardCurrencyFree(RewardValue, "spinner");
                            break;

                        case "InnovationTokens":
                            Economy.AddInnovationTokens(RewardValue);
                            break;
                    }

                    break;

                case "Boost":
                    Player.SpinnerBoostActive   = true;
                    break;
            }

            // Any non-Boost result ends the boost, so the boost carries over only across
            // consecutive Boost wins.
            if (type != "Boost")
            {
                Player.SpinnerBoostActive       = false;
            }

            return true;
        }


        public void         AddSpins(int spins, bool notify)
        {
            // Negative counts are ignored. There is no upper cap, so callers such as AwardSpins
            // clamp before calling.
            if (spins < 0)
            {
                return;
            }

            Player.Spins += spins;

            if (notify)
            {
                EventDistributor.OnSpinsUpdate();
            }
        }


        public void RemoveSpin()
        {
            // Nothing is removed at zero, but listeners are still notified.
            if (Player.Spins > 0)
            {
                Analytics.Session.SpinsSpent++;
                Player.Spins--;
            }

            EventDistributor.OnSpinsUpdate();
        }


        #region Jackpot
        private void        ClaimJackpotReward(int id)
        {
            int     customers           = MarketingCampaigns.GetConfiguration(id).CustomerReward;

            // checks if doubler is activated and doubles customers
            if (Player.SpinnerDoublerActivated > 0)
            {
                // An active doubler doubles the jackpot customers as well.
                customers               *= 2;
            }

            Analytics.Event(AnalyticsEventType.EXPERIENCE_SPIN_JACKPOT);
            // Logged before the reset below, so the event records how many spins it took.
            Analytics.AddParameter("spins_until_jackpot",   (long)Player.SpinsWithoutJackpot);
            Analytics.AddParameter("customers",             (long)customers);
            Analytics.Write();

            Analytics.Session.CustomersGainedOther  += customers;

            Economy.AddCustomers(customers);

            // Clearing the lit sectors and the counter starts the next jackpot cycle.
            Player.SpinnerJackpotSectors    = new List<int>();
            Player.SpinsWithoutJackpot      = 0;
        }


        /// <summary>
        /// Draws a campaign weighted by each campaign's Probability, pays it, and returns its Id.
        /// It does not check IsJackpotReadyToCollect itself.
        /// </summary>
        public int      CollectJackpot()
        {
            List<int>   probabilities   = new List<int>();

            foreach (CampaignConfiguration row in MarketingCampaigns.Campaigns)
            {
                probabilities.Add(row.Probability);
            }

            int         result          = m_random.DistributedProbability(probabilities);

            Player.SpinSeed             = m_random.GetSeed();

            ClaimJackpotReward(MarketingCampaigns.Campaigns[result].Id);

            return MarketingCampaigns.Campaigns[result].Id;
        }
        #endregion


        /// <summary>
        /// Returns false while the jackpot is inactive, even if the list still holds sectors.
        /// </summary>
        public bool         IsSectorLit(int sector)
        {
            if (IsJackpotActive())
            {
                foreach (int s in Player.SpinnerJackpotSectors)
                {
                    if (s == sector)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        #region Doubler
        public BigInt       DoublerCashCost()
        {
            // The cost is DoublerCashCostInEarningMinutes times Player.Earnings; for example, 30 ×
            // 200 = 6000.
            return new BigInt(GameConfiguration.DoublerCashCostInEarningMinutes).Mult(Player.Earnings);
        }


        public long         DoublerHardCurrencyCost()
        {
            return GameConfiguration.DoublerHardCurrencyCost;
        }


        public bool         PurchaseDoublerWithCash()
        {
            BigInt  cost    = DoublerCashCost();

            if (Economy.RemoveCash(cost))
            {
                Analytics.Session.DoublerActivatedWithSoftCurrency += 1;

                // Stores the activation time that AwardSpins uses to expire the doubler. Buying
                // again while it is active restarts the timer from now, and the operation argument
                // 0 marks a cash purchase.
                Player.SpinnerDoublerActivated  = Engine.EpochSeconds;
                Engine.AddOperation(Operation.OperationType.PurchaseSpinnerDoubler, 0);
                return true;
            }

            return false;
        }


        public bool         PurchaseDoublerWithHardCurrency()
        {
            long    cost    = DoublerHardCurrencyCost();

            if (Economy.RemoveHardCurrency(cost, "spinner", "doubler"))
            {
                Analytics.Session.DoublerActivatedWithHardCurrency++;

                // Same as the cash path, except the operation argument 1 marks a hard-currency
                // purchase.
                Player.SpinnerDoublerActivated  = Engine.EpochSeconds;
                Engine.AddOperation(Operation.OperationType.PurchaseSpinnerDoubler, 1);
                return true;
            }

            return false;
        }
        #endregion


        //------ Cheats -------

        public void         SetCheatResult(int sector)
        {
            // Not range-checked. The next PickWinningSector uses it as the row index directly.
            m_debugWinningSector    = sector;
        }
        #endregion
    }
}
