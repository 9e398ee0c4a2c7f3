/*
 * Drives a whole Engine, built on the configuration read from disk and dummy event, analytics and
 * server handlers, through one scenario per game feature, then checks the player data it changed.
 * Most tests begin from Started, a fresh player at time T0 who owns market 1, and mix direct edits
 * of PlayerData with calls on the engine's models (Economy, Spinner, Steal, Tasks and the rest).
 * StepTime moves the clock, and earnings, spin refills, saved task data, map drops and PvP data
 * are checked after calling it. Cash is a BigInt in hundredths, so 3500 is 35.00. The last tests
 * replay recorded operations on a second engine and feed the loader broken rows.
 */
using System;
using System.Collections.Generic;
using SYRIVO.GameShared;
using Xunit;

namespace Game.Tests
{
    // One test per engine job, on the shipped configuration (src/StreamingAssets), through Engine as
    // the client calls it, with the first commit's own handlers.
    public class EngineJobsTests
    {
        /// <summary>
        /// The test clock in seconds. Players are made last active at this time, and StepTime is
        /// then called with times counted from it.
        /// </summary>
        const long T0 = 1000000;

        /// <summary>
        /// Collects each operation the engine reports, in order, once it is set as the engine's
        /// OperationRecorder; the replay test reads the list back.
        /// </summary>
        class Recorder : IOperationRecorder
        {
            public List<Operation> Ops = new List<Operation>();
            public void Add(Operation op) { Ops.Add(op); }
        }

        /// <summary>
        /// Builds a new loader and reads the tables again on each call.
        /// </summary>
        static EngineConfigurationData Data()
        {
            return new ConfigurationDataLoader(new LocalConfigurationFileHandler()).Load();
        }

        /// <summary>
        /// The engine works on the PlayerData it is given, so the tests read results straight off
        /// the object they hold, and the reload and save tests can hand one player to a second
        /// engine.
        /// </summary>
        static Engine NewEngine(PlayerData player)
        {
            return new Engine(Data(), player, new DummyEventHandler(), new DummyAnalyticsHandler(), new DummyServerDataHandler());
        }

        // A new player at T0 who owns market 1, as GameProgress starts one (a token, then the market).
        static Engine Started()
        {
            // LastActive and LastSpinsRewarded equal T0, so StepTime(T0) below has no time away to
            // pay out. The seeds of 1 make the spin, perk and map-drop draws repeatable, as the
            // perk test relies on.
            PlayerData p = new PlayerData(Data().GameConfiguration)
            {
                UID = "me", LastActive = T0, LastSpinsRewarded = T0, SpinSeed = 1, PerkSeed = 1, MapDropSeed = 1
            };
            Engine e = NewEngine(p);
            e.StepTime(T0);
            // PurchaseMarket needs a market token, so one is added by hand; the purchase spends
            // it.
            p.MarketPurchaseTokens++;
            Assert.True(e.Economy.PurchaseMarket(1));
            return e;
        }

        static void Buy(Engine e, int key)
        {
            // Looks up the business and its area by the same key and fails the test if the
            // purchase is refused, as it is when cash or customers fall short.
            Assert.True(e.Economy.PurchaseBusiness(e.Economy.GetAreaWithKey(key), e.Economy.GetBusiness(key)));
        }

        static int Spin(Engine e, int sector = -1)
        {
            int win;
            bool lit;
            // A sector of 0 or more is forced with the cheat result so its reward is known; -1
            // leaves the landing to the spin seed. The sector index the wheel stopped on is
            // returned.
            if (sector >= 0) e.Spinner.SetCheatResult(sector);
            Assert.True(e.Spinner.Spin(out win, out lit));
            return win;
        }

        /// <summary>
        /// The BigInt cash as a long in hundredths, e.g. 500 for 5.00.
        /// </summary>
        static long Cash(Engine e) { return e.Player.Cash.LongValue(); }

        [Fact]
        public void BuyBusinessPaysItsCostAndEarns()
        {
            Engine e = Started();
            e.Player.Level = 2;                           // so that no level-up reward mixes in
            Area area = e.Economy.GetAreaWithCode(1);
            Business gym = e.Economy.GetBusiness(101);
            // the second business of the first market: 30.00 and 10 customers
            Assert.False(e.Economy.CanPurchase(area, gym));
            Assert.False(e.Economy.PurchaseBusiness(area, gym));
            e.Economy.AddCash(new BigInt(3500));
            e.Economy.AddCustomers(15);
            Buy(e, 101);
            // 3500 less the 3000 cost leaves 500, and 15 customers less the 10 needed leave 5.
            // Earnings is a per-minute total: 250 × 60 = 15000.
            Assert.Equal(500, Cash(e));
            Assert.Equal(5, e.Player.Customers);
            Assert.Equal(1, e.Economy.GetBusinessData(101).Level);
            // M_Tutorial2 earns 250 a second at level 1
            Assert.Equal(15000, e.Player.Earnings.LongValue());
        }

        [Fact]
        public void UpgradeReachesAMajorLevelWithItsChainBonus()
        {
            Engine e = Started();
            Buy(e, 100);
            BusinessData coffee = e.Economy.GetBusinessData(100);
            // 3199 is one short of the 32.00 the level-2 upgrade costs, so that upgrade fails. The
            // next unit makes it succeed and leaves exactly 0, because the coffee shop itself cost
            // nothing.
            e.Economy.AddCash(new BigInt(3199));
            Assert.False(e.Economy.UpgradeBusiness(coffee));
            e.Economy.AddCash(new BigInt(1));
            Assert.True(e.Economy.UpgradeBusiness(coffee));
            Assert.Equal(0, Cash(e));
            Assert.Equal(2, coffee.Level);
            // Enough for two more upgrades: level 3 is not a major level and level 4 is.
            e.Economy.AddCash(new BigInt(100000));
            Assert.True(e.Economy.UpgradeBusiness(coffee));
            Assert.False(e.Economy.BusinessLevels.IsMajorUpgrade(coffee.Level));
            Assert.True(e.Economy.UpgradeBusiness(coffee));
            Assert.True(e.Economy.BusinessLevels.IsMajorUpgrade(coffee.Level));
            // major level 2 in the Coffee Shop Chain gives its 5 %: 246 a second at level 4, +5 %
            Assert.Equal(5, e.Synergies.GetSynergyBonusPercentage(100));
            // 246 × 1.05 = 258.3, which comes out cut to 258 a second, so 60 × 258 = 15480 a
            // minute.
            Assert.Equal(60 * 258, e.Economy.EarningsPerMinute(coffee).LongValue());
        }

        [Fact]
        public void MarketIsBoughtOnlyWhenConnectedAndWithAToken()
        {
            Engine e = Started();
            // One token. Market 2 borders market 1 by land and market 26 by sea, while market 3
            // has no connection until market 2 is owned.
            e.Player.MarketPurchaseTokens = 1;
            Assert.Equal(ConnectionType.Land, e.Economy.GetConnectionToArea(2));
            Assert.Equal(ConnectionType.Sea, e.Economy.GetConnectionToArea(26));
            Assert.False(e.Economy.CanPurchase(e.Economy.GetAreaWithCode(3)));
            Assert.False(e.Economy.PurchaseMarket(3));
            Assert.True(e.Economy.CanPurchase(e.Economy.GetAreaWithCode(2)));
            Assert.True(e.Economy.PurchaseMarket(2));
            Assert.True(e.Economy.OwnsArea(2));
            Assert.Equal(0, e.Player.MarketPurchaseTokens);
            Assert.Equal(1, e.Player.GetAreaData(2).PurchaseOrder);
            // market 3 is connected now, but there is no token left
            Assert.False(e.Economy.PurchaseMarket(3));
        }

        [Fact]
        public void SpinUsesASpinAndGivesItsSectorsReward()
        {
            Engine e = Started();
            Buy(e, 100);                                  // so that a Chance of cash is worth something
            PlayerData p = e.Player;
            int seed = p.SpinSeed;
            int win = Spin(e);
            // The unforced spin lands on a valid sector index and moves the spin seed on. A new
            // player has 30 spins, so one is used.
            Assert.InRange(win, 0, e.Spinner.SpinnerConfig.Data.Count - 1);
            Assert.NotEqual(seed, p.SpinSeed);
            Assert.Equal(29, p.Spins);
            long customers = p.Customers;

            Spin(e, 0);                                   // Customer 20
            Assert.Equal(customers + 20, p.Customers);
            Spin(e, 1);                                   // Respin gives the spin back
            // Sector 0 took one spin (29 to 28), and the respin gave its own spin back, so the
            // count stays at 28.
            Assert.Equal(28, p.Spins);
            Spin(e, 3);                                   // Steal
            Assert.Equal(StealingStatus.Targeting, p.StealStatus);
            Spin(e, 5);                                   // Shield, before any shield was found: customers
            Assert.Equal(0, p.Shields);
            // Sector 0 and the Shield sector, which turned into customers, each gave 20.
            Assert.Equal(customers + 40, p.Customers);
            Spin(e, 6);                                   // Chance
            Assert.Contains(e.Spinner.ChanceRewardType, new[] { "Cash", "HardCurrency", "InnovationTokens" });
            Assert.True(p.Cash.LongValue() > 0 || p.HardCurrency > 0 || p.InnovationTokens > 0);
            Spin(e, 8);                                   // Boost: the next spin is on the boost wheel, free
            Assert.True(p.SpinnerBoostActive);
            int spins = p.Spins;
            Spin(e, 0);
            Assert.Equal(spins, p.Spins);
            // The boosted Customer sector gave 200 instead of 20 (20 + 20 + 200 = 240 over the
            // count at the start), and the boosted spin left the spin count as it was.
            Assert.Equal(customers + 240, p.Customers);
            Assert.False(p.SpinnerBoostActive);

            // With no spins left, Spin refuses and reports sector -1.
            p.Spins = 0;
            int none;
            bool lit;
            Assert.False(e.Spinner.Spin(out none, out lit));
            Assert.Equal(-1, none);
        }

        [Fact]
        public void JackpotIsReadyWhenEverySectorIsLitAndPaysACampaign()
        {
            Engine e = Started();
            // Claiming the LevelUp4 reward turns the jackpot on for this new player.
            Assert.True(e.Rewards.ClaimReward("LevelUp4", "levelup"));
            Assert.True(e.Spinner.IsJackpotActive());
            int sectors = e.Spinner.SpinnerConfig.Data.Count;
            int boost = e.Spinner.SpinnerConfig.Data.FindIndex(r => r.Sector == "Boost");
            // a boosted spin lights nothing, so the boost sector goes first
            Spin(e, boost);
            // This spin is boosted, so it lights nothing; sector 0 gets lit again inside the loop.
            Spin(e, 0);
            // The boost sector was lit by its own unboosted spin, so the set is complete only
            // after the last other sector is lit. The readiness check runs before each spin.
            for (int s = 0; s < sectors; s++)
            {
                if (s == boost) continue;
                Assert.False(e.Spinner.IsJackpotReadyToCollect());
                Spin(e, s);
                Assert.True(e.Spinner.IsSectorLit(s));
            }
            Assert.True(e.Spinner.IsJackpotReadyToCollect());
            long customers = e.Player.Customers;
            int id = e.Spinner.CollectJackpot();
            // CollectJackpot returns the campaign id. That campaign's CustomerReward is added and
            // the lit sectors are cleared.
            Assert.Equal(customers + e.Spinner.MarketingCampaigns.GetConfiguration(id).CustomerReward, e.Player.Customers);
            Assert.Empty(e.Player.SpinnerJackpotSectors);
        }

        [Fact]
        public void StealTakesCustomersOrFindsAShield()
        {
            Engine e = Started();
            PlayerData p = e.Player;
            // Runs one whole steal. Sector 3 starts targeting, FindStealTargets moves it to
            // selecting, and the targets found are swapped for two fixed ones (40 customers
            // unshielded, 900 shielded) before the pick.
            Func<int, bool> steal = target =>
            {
                Spin(e, 3);
                e.Steal.FindStealTargets();
                Assert.Equal(StealingStatus.Selecting, p.StealStatus);
                p.StealTargets = new List<StealTarget>
                {
                    new StealTarget { Uid = "a", Customers = 40 },
                    new StealTarget { Uid = "b", Customers = 900, Shield = true },
                };
                return e.Steal.StealFromTarget(target);
            };
            Assert.True(steal(0));
            // The unshielded target gives all 40 of its customers to a player who had none, and
            // the steal state and targets are cleared.
            Assert.Equal(40, p.Customers);
            Assert.Equal(StealingStatus.None, p.StealStatus);
            Assert.Null(p.StealTargets);
            // a shielded target gives the consolation prize, and from then on Shield sectors give shields
            Assert.True(steal(1));
            // The shielded target's 900 are not taken; the consolation adds 10 (40 to 50).
            Assert.Equal(50, p.Customers);
            Spin(e, 5);
            Assert.Equal(1, p.Shields);
            // no pick without a steal running
            Assert.False(e.Steal.StealFromTarget(0));
        }

        [Fact]
        public void PerkBoughtWithTokensRaisesEarnings()
        {
            Engine e = Started();
            Buy(e, 100);
            // One coffee shop earns 6000 a minute.
            Assert.Equal(6000, e.Economy.EarningsPerMinute(e.Economy.GetBusinessData(100)).LongValue());
            int id;
            // With no tokens the purchase returns false. Three tokens are exactly the price and
            // leave 0.
            Assert.False(e.Perk.PurchaseRandomPerk(out id, PerkModel.IndustryPerkCostType.InnovationTokens));
            e.Player.InnovationTokens = 3;
            Assert.True(e.Perk.PurchaseRandomPerk(out id, PerkModel.IndustryPerkCostType.InnovationTokens));
            Assert.Equal(0, e.Player.InnovationTokens);
            // perk seed 1 draws Global Marketing: +5 % revenue everywhere
            Assert.Equal(1, id);
            Assert.Equal(1, e.Perk.GetPerkData(1).Level);
            // 6000 × 1.05 = 6300.
            Assert.Equal(6300, e.Player.Earnings.LongValue());
        }

        [Fact]
        public void CombinationSynergyJoinsTwoChains()
        {
            Engine e = Started();
            Buy(e, 100);                                  // Coffee Shop Chain
            Assert.Equal(0, e.Synergies.GetCombinationBonusPercentage(100));
            // Business 203 lies in market 2, so that market is bought first. The cash and the 90
            // customers then cover the purchase.
            e.Player.MarketPurchaseTokens = 1;
            Assert.True(e.Economy.PurchaseMarket(2));
            e.Economy.AddCash(new BigInt(2000000));
            e.Economy.AddCustomers(90);
            Buy(e, 203);                                  // Food Truck Chain: "Street Food" joins them
            Assert.Equal(5, e.Synergies.GetCombinationBonusPercentage(100));
            Assert.Equal(5, e.Synergies.GetCombinationBonusPercentage(203));
            Assert.Equal("Food Truck", e.Synergies.GetCombinationBusinessName(100));
            // The coffee shop's 6000 a minute plus the 5 % combination bonus is 6300.
            Assert.Equal(6300, e.Economy.EarningsPerMinute(e.Economy.GetBusinessData(100)).LongValue());
        }

        [Fact]
        public void TaskProgressesIsClaimedAndIsSaved()
        {
            Engine e = Started();
            PlayerData p = e.Player;
            // a saved player: the task that no longer exists is dropped on resume
            p.TaskData = new List<string> { "Gone;3", "E_PurchaseBusiness_X;0" };
            e = NewEngine(p);
            // The entry whose key is not in the configuration is already gone when the engine is
            // built, before any StepTime.
            Assert.Equal(new List<string> { "E_PurchaseBusiness_X;0" }, p.TaskData);
            e.StepTime(T0);
            ITaskTracker task = e.Tasks.RunningTasks[0];
            Buy(e, 100);
            // Each business bought counts one.
            Assert.Equal(1, task.Value);
            // A task that is not complete cannot be claimed.
            Assert.False(e.Tasks.ClaimTask("E_PurchaseBusiness_X"));
            e.Economy.AddCash(new BigInt(3000));
            e.Economy.AddCustomers(10);
            Buy(e, 101);
            Assert.True(task.IsComplete());
            e.StepTime(T0 + 1);
            // After a StepTime, TaskData is rewritten from the running tasks, here with the value
            // 2.
            Assert.Equal(new List<string> { "E_PurchaseBusiness_X;2" }, p.TaskData);
            long cash = Cash(e);
            task.ClaimReward();                           // TaskEasy: 100.00 and 20 customers
            Assert.Equal(cash + 10000, Cash(e));
            Assert.Equal(20, p.Customers);
            // The claimed task leaves RunningTasks at once, but TaskData is emptied only by the
            // next StepTime.
            Assert.Empty(e.Tasks.RunningTasks);
            e.StepTime(T0 + 2);
            Assert.Empty(p.TaskData);
        }

        [Fact]
        public void ScheduledTasksArriveWhenTheirTimeComes()
        {
            Engine e = Started();
            Buy(e, 100);
            e.StepTime(T0 + 1);
            // Without flag 64, no scheduled tasks are given.
            Assert.Empty(e.Tasks.RunningTasks);
            e.Player.SetFlag(64L);                        // set by the tutorial's last step
            e.StepTime(T0 + 2);
            Assert.Equal(3, e.Tasks.RunningTasks.FindAll(t => t.Config.Category == TaskCategory.ScheduledEasy).Count);
            // Worked number for the check below: (T0 + 2) % 21600 = 1000002 - 46 × 21600 = 6402,
            // so 21600 - 6402 = 15198 seconds remain. The six-hour marks are counted from time 0.
            Assert.Single(e.Tasks.RunningTasks.FindAll(t => t.Config.Category == TaskCategory.ScheduledHard));
            // the next easy refill is at the next 0, 6, 12 or 18 o'clock
            Assert.Equal(6 * 3600 - (T0 + 2) % (6 * 3600), e.Tasks.GetSecondsUntilNewTasks(TaskCategory.ScheduledEasy));
        }

        [Fact]
        public void TutorialStepsStartAndEndOnTheirTriggers()
        {
            Engine e = Started();
            TutorialModel t = e.Tutorial;
            // Steps run one at a time: StartNextTutorialStep opens the next one, and when its
            // trigger check passes, its key becomes TutorialKeyCompleted.
            t.ResumeTutorial();
            foreach (string id in new[] { "M01_Welcome", "M02_Name", "M03_Avatar" })
            {
                Assert.True(t.StartNextTutorialStep());
                Assert.Equal(id, e.Player.TutorialStepRunning);
                // The first three steps end as soon as the check is passed true.
                Assert.True(t.EvaluateDeactivationTriggers(true));
                Assert.Equal(id, e.Player.TutorialKeyCompleted);
            }
            Assert.True(t.StartNextTutorialStep());
            // M04 ends when the first business is open
            Assert.False(t.EvaluateDeactivationTriggers(false));
            Buy(e, 100);
            Assert.True(t.EvaluateDeactivationTriggers(false));
            Assert.Equal("M04_FirstBusiness", e.Player.TutorialKeyCompleted);
            // M05 starts at 35.00 cash
            Assert.False(t.StartNextTutorialStep());
            e.Economy.AddCash(new BigInt(3500));
            Assert.True(t.StartNextTutorialStep());
            Assert.Equal("M05_Upgrade", e.Player.TutorialStepRunning);
        }

        [Fact]
        public void TaskRefillTopsUpTheCategoryBesideRunningTasks()
        {
            Engine e = Started();
            Buy(e, 100);
            e.Player.SetFlag(64L);
            e.StepTime(T0 + 2);
            // upgrading three times completes E_UpgradeBusiness_X_Times, which is claimed
            e.Economy.AddCash(new BigInt(10000000));
            // 10,000,000 covers three upgrades of the coffee shop.
            for (int i = 0; i < 3; i++) Assert.True(e.Economy.UpgradeBusiness(e.Economy.GetBusinessData(100)));
            e.StepTime(T0 + 3);
            Assert.True(e.Tasks.ClaimTask("E_UpgradeBusiness_X_Times"));
            // the next refill brings the easy tasks back to three
            e.StepTime(T0 + 3 + e.Tasks.GetSecondsUntilNewTasks(TaskCategory.ScheduledEasy));
            Assert.Equal(3, e.Tasks.RunningTasks.FindAll(t => t.Config.Category == TaskCategory.ScheduledEasy).Count);
        }

        [Fact]
        public void TutorialCompletedOrResetGoesOnAfterAReload()
        {
            Engine e = Started();
            e.Tutorial.ResumeTutorial();
            Assert.True(e.Tutorial.StartNextTutorialStep());
            // skipped (the cheat menu's Skip Tutorial) while M01 runs, then the game is loaded again
            e.Tutorial.CompleteTutorial();
            // The reloaded engine shares e.Player, so the asserts below that read e.Player see its
            // changes.
            Engine reloaded = NewEngine(e.Player);
            reloaded.StepTime(T0 + 10);
            // After the reload, no step is running and no next step starts.
            Assert.False(reloaded.Tutorial.IsStepRunning);
            Assert.False(reloaded.Tutorial.StartNextTutorialStep());
            // the cheat menu's reset starts the tutorial over, one step after another
            reloaded.Tutorial.Reset();
            Assert.True(reloaded.Tutorial.StartNextTutorialStep());
            Assert.True(reloaded.Tutorial.EvaluateDeactivationTriggers(true));
            Assert.True(reloaded.Tutorial.StartNextTutorialStep());
            Assert.Equal("M02_Name", e.Player.TutorialStepRunning);
        }

        [Fact]
        public void CriteriaAdvisorSeesABusinessBoughtWithoutItsAdvice()
        {
            Engine e = Started();
            // The advisor reads the engine's Economy, so purchases made below change its advice.
            FindBestBusinessWithCriteriaAdvicer advisor = new FindBestBusinessWithCriteriaAdvicer(e.Economy);
            // the free coffee shop is advised first
            Assert.Equal(100, advisor.GetAdvice().Business.Key);
            Buy(e, 100);
            e.Economy.AddCash(new BigInt(3000));
            e.Economy.AddCustomers(10);
            Buy(e, 101);
            // 80.00 pays the gym's upgrade, which adds more than the coffee shop's (32.00)
            e.Economy.AddCash(new BigInt(8000));
            EconomyAdvice advice = advisor.GetAdvice();
            // The advice turns from buying to upgrading business 101.
            Assert.Equal(EconomyAdviceType.UpgradeBusiness, advice.Type);
            Assert.Equal(101, advice.Business.Key);
        }

        [Fact]
        public void MapDropAppearsIsCollectedAndComesBackLater()
        {
            Engine e = Started();
            Buy(e, 100);
            // Without flag 1, no drop appears.
            e.StepTime(T0 + 1);
            Assert.Null(e.MapDrop.GetCurrentDropData());
            e.Player.SetFlag(1);                          // set by the tutorial's map drop step
            // With the flag set, the next StepTime places a drop.
            e.StepTime(T0 + 2);
            MapDropItemRow drop = e.MapDrop.GetCurrentDropData();
            Assert.NotNull(drop);
            long cash = Cash(e);
            int spins = e.Player.Spins;
            Assert.True(e.MapDrop.CollectDrop());
            // 6000 a minute: a cash drop gives SecondsOfCash of it
            Assert.Equal(cash + 6000L * drop.SecondsOfCash / 60, Cash(e));
            // The drop's spins are added too. A second collect fails because the drop is gone.
            Assert.Equal(spins + drop.Spins, e.Player.Spins);
            Assert.False(e.MapDrop.CollectDrop());
            long next = e.Player.MapDropNextAvailableAt;
            // The next drop is set 60 to 179 seconds after the collect time.
            Assert.InRange(next, T0 + 2 + 60, T0 + 2 + 179);
            // The drop comes back exactly at MapDropNextAvailableAt and not a second before.
            e.StepTime(next - 1);
            Assert.Null(e.MapDrop.GetCurrentDropData());
            e.StepTime(next);
            Assert.NotNull(e.MapDrop.GetCurrentDropData());
        }

        [Fact]
        public void PvPEventCountsUpgradesIntoTheGroupData()
        {
            Engine e = Started();
            // Event 7 started 10 seconds before T0 and ends an hour after, so it is current at T0.
            e.PvPEvents.SetEvents(new List<PvPEvent>
            {
                new PvPEvent { id = 7, type = PvPEventType.BusinessUpgradesDone, start = T0 - 10, end = T0 + 3600, groupSize = 2 },
            });
            // "me" matches the UID Started gives the player, so only the first entry is this
            // player.
            PvPGroup group = new PvPGroup
            {
                eventId = 7, groupId = 70,
                players = new List<PvPPlayer> { new PvPPlayer { playerId = "me" }, new PvPPlayer { playerId = "other" } },
            };
            e.PvPEvents.SetGroup(group);
            Assert.Equal(7, e.PvPEvents.GetCurrentEvent().id);
            Buy(e, 100);
            e.Economy.AddCash(new BigInt(3200));
            Assert.True(e.Economy.UpgradeBusiness(e.Economy.GetBusinessData(100)));
            e.StepTime(T0 + 1);
            // After the purchase and one upgrade, the next StepTime writes this player's data as
            // JSON with Value 2; the other player's entry stays null.
            Assert.Equal(2, JsonUtil.Decode<PvPGroupData>(group.players[0].data).Value);
            Assert.Null(group.players[1].data);
            // At its end time the event is no longer current and becomes the latest ended one.
            e.StepTime(T0 + 3600);
            Assert.Null(e.PvPEvents.GetCurrentEvent());
            Assert.Equal(7, e.PvPEvents.GetLatestEndedEvent().id);
        }

        [Fact]
        public void FacebookRewardIsGivenOnce()
        {
            Engine e = Started();
            // Called twice, the reward is given only once.
            e.Rewards.ClaimFacebookLoginRewards();
            e.Rewards.ClaimFacebookLoginRewards();
            Assert.True(e.Player.FacebookLoginRewardGiven);
            // A new player's 30 spins plus 20; the reward also brings 1000.00 cash and 25 hard
            // currency.
            Assert.Equal(30 + 20, e.Player.Spins);
            Assert.Equal(100000, Cash(e));
            Assert.Equal(25, e.Player.HardCurrency);
            // A reward name that is not configured is refused.
            Assert.False(e.Rewards.ClaimReward("NoSuchReward", "test"));
        }

        [Fact]
        public void EarningsReachTheNextLevelAndGiveItsReward()
        {
            Engine e = Started();
            Buy(e, 100);                                  // 6000 a minute: 3600.00 an hour, under level 2's 6000.00
            Assert.Equal(1, e.Player.Level);
            e.Economy.AddCash(new BigInt(3000));
            e.Economy.AddCustomers(10);
            Buy(e, 101);                                  // 21000 a minute
            // 6000 + 15000 = 21000 a minute, which is 12600.00 an hour and passes level 2's
            // 6000.00.
            Assert.Equal(2, e.Player.Level);
            // LevelUp2: 10 spins and 50.00
            Assert.Equal(40, e.Player.Spins);
            // Buying 101 spent all 3000, so the 5000 is the 50.00 from LevelUp2, and the spins are
            // 30 + 10.
            Assert.Equal(5000, Cash(e));
            // Levels is indexed from 0, so entry 1 is level 2. For the percentage below: (12600 -
            // 6000) / (15000 - 6000) = 6600 / 9000 = 0.7333, compared to three decimals.
            Assert.Equal("LevelUp2", e.PlayerLevel.GetLevelUpReward(e.PlayerLevel.PlayerLevelConfiguration.Levels[1]).Name);
            // level 3 needs 15000.00 an hour
            Assert.Equal(0.7333f, e.PlayerLevel.GetPercentageToNextLevel(), 3);
        }

        [Fact]
        public void TimeEarnsRefillsSpinsAndCarriesOverASave()
        {
            Engine e = Started();
            Buy(e, 100);                                  // 1.00 a second
            // Three forced Customer spins use 3 of the 30 spins.
            for (int i = 0; i < 3; i++) Spin(e, 0);
            // 60 seconds at 100 a second gives 6000, and no spin is refilled yet.
            Assert.True(e.StepTime(T0 + 60));
            Assert.Equal(6000, Cash(e));
            Assert.Equal(27, e.Player.Spins);
            // A time before the last one stepped returns false.
            Assert.False(e.StepTime(T0 + 59));
            // the save loads into a new engine, which adds the time away
            PlayerData saved = JsonUtil.Decode<PlayerData>(JsonUtil.Encode(e.Player));
            Engine next = NewEngine(saved);
            // 180 more seconds add 18000, making 24000.
            Assert.True(next.StepTime(T0 + 240));
            Assert.Equal(24000, Cash(next));
            // a spin every 2 minutes, up to 30
            Assert.Equal(29, saved.Spins);
            // 240 seconds since LastSpinsRewarded give two spins (27 + 2 = 29). By T0 + 600 five
            // would be due, but the count stops at 30. The engine works on saved itself.
            next.StepTime(T0 + 600);
            Assert.Equal(30, saved.Spins);
        }

        [Fact]
        public void RecordedOperationsReplayAndAMismatchIsRejected()
        {
            Engine client = Started();
            // The snapshot is taken before the recorder is set, so it is the state that the
            // recorded operations start from.
            string snapshot = JsonUtil.Encode(client.Player);
            Recorder recorder = new Recorder();
            client.OperationRecorder = recorder;

            // The engine records the purchase and the upgrade itself; the spins and the steal
            // request are added by hand, as the client does.
            client.StepTime(T0 + 10);
            Buy(client, 100);
            client.StepTime(T0 + 70);
            Assert.True(client.Economy.UpgradeBusiness(client.Economy.GetBusinessData(100)));
            // the client's OperationRecorder records each spin from OnSpin
            client.AddOperation(Operation.OperationType.Spin, Spin(client), -1);
            client.AddOperation(Operation.OperationType.Spin, Spin(client, 3), 3);
            client.AddOperation(Operation.OperationType.StealRequest);
            client.Steal.FindStealTargets();
            Assert.Equal(new[] { Operation.OperationType.PurchaseBusiness, Operation.OperationType.UpgradeBusiness,
                Operation.OperationType.Spin, Operation.OperationType.Spin, Operation.OperationType.StealRequest },
                recorder.Ops.ConvertAll(o => o.Type));

            // A fresh engine replays the operations on a copy of the snapshot. Success, plus both
            // players encoding to the same JSON, shows that the replay matched.
            Engine server = NewEngine(JsonUtil.Decode<PlayerData>(snapshot));
            OperationPlayback playback = new OperationPlayback(server, recorder.Ops);
            Assert.True(playback.Play(false), playback.Explanation);
            Assert.Equal(JsonUtil.Encode(client.Player), JsonUtil.Encode(server.Player));

            // the server's wheel must land where the client's did
            recorder.Ops[2].Parameter1 = (recorder.Ops[2].Parameter1 + 1) % client.Spinner.SpinnerConfig.Data.Count;
            // Op 2 is the first spin. Shifting its recorded sector by one, wrapping at the sector
            // count, makes it differ from where the server's wheel lands, so playback fails at
            // index 2 with this explanation.
            playback = new OperationPlayback(NewEngine(JsonUtil.Decode<PlayerData>(snapshot)), recorder.Ops);
            Assert.False(playback.Play(false));
            Assert.Equal(2, playback.LastErrorAt);
            Assert.Equal("Spinner results do not match", playback.Explanation);
        }

        // Serves the shipped files, one of them with a row added.
        class OneBadRow : IConfigurationFileHandler
        {
            /// <summary>
            /// File names the table to change, and Row is the line added to it.
            /// </summary>
            public string File, Row;
            public string Load(string fileName)
            {
                string text = new LocalConfigurationFileHandler().Load(fileName);
                // Trailing whitespace is trimmed first so that the added row starts on its own
                // line; every other file passes through unchanged.
                return fileName == File ? text.TrimEnd() + "\n" + Row + "\n" : text;
            }
        }

        [Theory]
        [InlineData("spinner.csv", "Customer,many,20")]
        [InlineData("business_economy.csv", "M_Small,0,lots,100,100")]
        [InlineData("markets.csv", "27,Nowhere,0,27,26;x,")]
        public void ABadRowFailsTheLoadNamingItsTable(string file, string row)
        {
            // Each case adds one malformed row. The load must throw, and the message must contain
            // the table's file name.
            ConfigurationDataLoader loader = new ConfigurationDataLoader(new OneBadRow { File = file, Row = row });
            Exception error = Assert.ThrowsAny<Exception>(() => loader.Load());
            Assert.True(error.Message.Contains(file), error.Message);
        }
    }
}
