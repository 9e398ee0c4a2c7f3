/*
 * A Unity component that drives the economy simulation. Start creates the players, each with its
 * own Engine and advisor, starts one PvP event, and launches a coroutine. Simulate gives every
 * player a turn per loop and advances a fixed TimeStep. SimulateRealtime instead jumps the clock
 * to whichever player's play pattern is due next. Each PlayerTurn steps the engine to the shared
 * clock, lets the advisor act, and appends an Entry of statistics; results are exported after
 * Turns loops. The runner also serves as every engine's server-data and event handler, forwarding
 * steals and PvP saves to CurrentPlayer.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using SYRIVO.GameShared;
using SYRIVO.Simulator;

namespace Simulator
{
    public class Runner : MonoBehaviour, IServerDataHandler, IEvents
    {
        /// <summary>
        /// One row per player turn. Cash and earnings values are stored divided by 100, while
        /// customer counts are stored as they are.
        /// </summary>
        public class Entry
        {
            public string player;
            public long timestamp;
            public int session;
            public BigInt cash;
            public BigInt cashMax;
            public BigInt cashStart;
            public long customers;
            public long customersMax;
            public long customersStart;
            public BigInt earnings;
            public BigInt earningsDelta;
            public int businesses;
            public int actions;
            public int perks;
            public EconomyShortageType shortage;
            public BigInt cashFromChance;
            public BigInt cashFromEarnings;
            public long customersFromSpinner;
            public long customersFromSteals;
            public long customersFromJackpot;
            public int spinsFromTasks;
        }

        public List<SimPlayer> SimPlayers { get; private set; }

        public bool CalendarTime;
        /// <summary>
        /// Seconds added to the simulated clock after each loop in Simulate; SimulateRealtime does
        /// not use it.
        /// </summary>
        public int TimeStep = 1800;
        public int Players = 10;
        /// <summary>
        /// Number of loops. In Simulate each loop gives every player a turn; in SimulateRealtime
        /// each loop is a single player's turn.
        /// </summary>
        public int Turns = 1300;
        public bool SameRandomSeed;
        public bool PurchasePerks = true;
        public bool PvPEvents;
        public int PvPEventLengthHours = 48;
        public bool Stealing;

        public TextMeshProUGUI StatusText;
        public TextMeshProUGUI DetailText;

        public EngineConfigurationData Config;
        public SimPlayer CurrentPlayer;

        private Stealing m_stealing;
        private DataExport m_dataExport;
        /// <summary>
        /// Simulated epoch seconds, passed to each engine's StepTime.
        /// </summary>
        private long m_currentTime = 1;
        private SimPvP m_pvp;
        private List<PvPEvent> m_pvpEvents = new List<PvPEvent>();
        public List<Entry> Entries;
        public bool SameStartingArea = true;
        private int m_claimedCampaigns = 0;
        private bool m_claimRewards;
        private bool m_joinEvent;

        /// <summary>
        /// Reloads configurations from the GameData singleton on every call, so Config holds the
        /// data from the last player created. The runner is passed as both handler arguments.
        /// </summary>
        public Engine CreateEngineAndPlayer()
        {
            var configurationHandler = new ConfigurationDataLoader(new LocalConfigurationFileHandler());

            var analyticsHandler = new DummyAnalyticsHandler();
            SingletonPersistentBehaviour<GameData>.Instance.LoadConfigurations();

            Config = SingletonPersistentBehaviour<GameData>.Instance.Data;
            // Every player's engine shares one event list, the one SimPvP adds to.
            Config.PvPEvents = m_pvpEvents;
            PlayerData newPlayerSave = new PlayerData(Config.GameConfiguration);

            return new Engine(Config, newPlayerSave, this, analyticsHandler, this);
        }

        public SimPlayer CreatePlayer(string id, int startArea, int seed, int advisorType)
        {
            SimPlayer sp = new SimPlayer();
            sp.Engine = CreateEngineAndPlayer();
            var engine = sp.Engine;
            sp.Player = sp.Engine.Player;
            sp.Engine.Player.SpinSeed = seed;
            sp.Engine.Player.LastActive = 0;
            sp.Engine.Player.UID = id;
            sp.Player.SpinnerConfiguration = "spinner_simulator.csv";
            // Marks the tutorial as complete by taking the id of its last step and setting the
            // tutorial flags, so play starts past onboarding.
            sp.Player.TutorialKeyCompleted = sp.Engine.Configuration.TutorialConfiguration.Steps[sp.Engine.Configuration.TutorialConfiguration.Steps.Count - 1].Id;
            sp.Player.Flags |= (int)(PlayerFlag.TutorialDone | PlayerFlag.TutorialDoneRewarded | PlayerFlag.TutorialDoneNoBusiness | PlayerFlag.TutorialDoneNoBusinessViewed | PlayerFlag.FriendPopupShown | PlayerFlag.FriendsAttemptLinking);
            // startArea is an index into the Areas list, not an area code.
            sp.Player.Markets.Add(new AreaData(engine.Economy.Markets.Areas[startArea].Code, 0));
            sp.Engine.Spinner.SetSpinnerConfiguration(sp.Player.SpinnerConfiguration);
            // Start passes the loop index here, so only the first player gets LessStickyAdvisor
            // and all others get FindBestBusinessWithCriteriaAdvicer.
            if (advisorType == 0)
            {
                sp.Advisor = new LessStickyAdvisor(engine);
            }
            else
            {
                sp.Advisor = new FindBestBusinessWithCriteriaAdvicer(engine.Economy);
            }

            var playPattern = new PlayPattern();
            // Four sessions per weekday, at 8, 12, 15 and 23 o'clock, giving 28 slots ordered by
            // day and then by hour. NextSessionAt steps through them in that order.
            for (int i = 0; i < 7; i++)
            {
                playPattern.AddSlot(i, 8);
                playPattern.AddSlot(i, 12);
                playPattern.AddSlot(i, 15);
                playPattern.AddSlot(i, 23);
            }
            sp.PlayPattern = playPattern;
            return sp;
        }

        private void Start()
        {
            StatusText.text = "Starting...";
            m_dataExport = new DataExport(this);
            Entries = new List<Entry>();
            SimPlayers = new List<SimPlayer>();
            for (int i = 0; i < Players; i++)
            {
                // With SameStartingArea off, player i starts at index i % 26 + 1; for example, i =
                // 27 gives index 2. Index 0 is never used.
                int area = SameStartingArea ? 1 : (i % 26 + 1);
                int seed = SameRandomSeed ? 1 : (i + 1);
                SimPlayers.Add(CreatePlayer((i + 1).ToString(), area, seed, i));
            }
            m_stealing = new Stealing(this, SimPlayers);
            m_pvp = new SimPvP(this);

            // The event is created after the players exist, because the group is built from
            // SimPlayers, and before the first turn; it starts with the simulated time.
            long eventStart = CalendarTime ? TimeUtility.EpochSeconds() : 0;
            m_pvp.StartEvent(PvPEventType.BusinessUpgradesDone, eventStart, eventStart + PvPEventLengthHours * 60 * 60);
            m_joinEvent = true;

            if (CalendarTime)
            {
                StartCoroutine(SimulateRealtime());
            }
            else
            {
                StartCoroutine(Simulate());
            }
        }

        private void OnDisable()
        {
        }


        private void PlayerTurn(SimPlayer player)
        {
            CurrentPlayer = player;
            // Snapshots are taken before StepTime, so income from elapsed time can be separated
            // from income from actions.
            var oldEarnings = player.Player.Earnings;
            var cash = player.Player.Cash;
            var customers = player.Player.Customers;

            player.Engine.StepTime(m_currentTime);
            // Example: cash of 1000 before stepping and 1300 after adds 300 to CashFromEarnings.
            player.CashFromEarnings += player.Player.Cash - cash;
            cash = player.Player.Cash;
            player.Sessions++;

            var maxCash = player.Player.Cash;
            var maxCustomers = player.Player.Customers;
            // maxCash and maxCustomers start from the post-earnings values and are raised during
            // the actions.
            int actions = FindAndExecuteAllActions(player, ref maxCash, ref maxCustomers);

            var shortage = player.Advisor.GetShortageType();
            var entry = new Entry
            {
                player = player.Player.UID,
                session = player.Sessions,
                cash = player.Player.Cash / 100,
                cashMax = maxCash / 100,
                cashStart = cash / 100,
                customers = player.Player.Customers,
                customersMax = maxCustomers,
                customersStart = customers,
                earnings = player.Player.Earnings / 100,
                earningsDelta = (player.Player.Earnings - oldEarnings) / 100,
                timestamp = m_currentTime,
                businesses = player.Player.Businesses.Count,
                actions = actions,
                shortage = shortage,
                cashFromChance = player.CashFromChance / 100,
                cashFromEarnings = player.CashFromEarnings / 100,
                customersFromJackpot = player.CustomersFromJackpot,
                customersFromSpinner = player.CustomersFromSpinner,
                customersFromSteals = player.CustomersFromSteals,
                spinsFromTasks = player.SpinsFromTasks,
                perks = player.Perks
            };
            Entries.Add(entry);
        }

        /// <summary>
        /// Stops when the advisor returns null or after 200 counted actions. Only purchase and
        /// upgrade advice counts toward the limit.
        /// </summary>
        private static int FindAndExecuteAllActions(SimPlayer player, ref BigInt maxCash, ref long maxCustomers)
        {
            var executor = new EconomyAdviceExecutor();
            var limit = 200;
            var actions = 0;
            EconomyAdvice advice;
            while (actions < limit && (advice = player.Advisor.GetAdvice()) != null)
            {
                if (advice.Type == EconomyAdviceType.PurchaseBusiness || advice.Type == EconomyAdviceType.PurchaseMarket || advice.Type == EconomyAdviceType.UpgradeBusiness)
                {
                    actions++;
                }
                // A failed execution logs a warning and pauses the editor, but the loop continues
                // with the next advice.
                if (!executor.ExecuteAdvice(player, advice))
                {
                    Debug.LogWarning("Could not execute advice: " + advice);
                    Debug.Break();
                }
                // A level-up reward can raise cash or customers partway through the session.
                maxCash = player.Player.Cash > maxCash ? player.Player.Cash : maxCash;
                maxCustomers = Math.Max(maxCustomers, player.Player.Customers);
            }
            return actions;
        }

        /// <summary>
        /// Both clocks start at the real current time, and each player's first session is scheduled
        /// from it.
        /// </summary>
        private IEnumerator SimulateRealtime()
        {
            long startTime = TimeUtility.EpochSeconds();

            var currentTime = System.DateTime.UtcNow;
            m_currentTime = TimeUtility.EpochSeconds();
            int loop = 0;
            for (int i = 0; i < SimPlayers.Count; i++)
            {
                SimPlayers[i].PlayPattern.CalculateNextSession(currentTime);
            }

            while (loop < Turns)
            {
                loop++;

                // find who's first
                SimPlayer sp = SimPlayers[0];
                var nextTurn = sp.PlayPattern.NextSession;
                // The comparison is strict, so when sessions are due at the same time, the player
                // with the lower index goes first.
                for (int i = 1; i < SimPlayers.Count; i++)
                {
                    if (SimPlayers[i].PlayPattern.NextSession < nextTurn)
                    {
                        sp = SimPlayers[i];
                        nextTurn = sp.PlayPattern.NextSession;
                    }
                }
                var nextTurnTime = TimeUtility.EpochSeconds(nextTurn);
                // Moves the DateTime clock forward by the same number of seconds as the epoch
                // clock, keeping the two in step for play-pattern scheduling.
                currentTime = currentTime.AddSeconds(nextTurnTime - m_currentTime);
                m_currentTime = nextTurnTime;

                PlayerTurn(sp);
                sp.PlayPattern.CalculateNextSession(currentTime);
                // Every value satisfies loop % 1 == 0, so the statistics update and yield on every
                // turn.
                if (loop % 1 == 0)
                {
                    yield return UpdateDisplayedStatistics();
                }
                StatusText.text = "Turn: " + loop;
                yield return new WaitForEndOfFrame();
            }

            WriteResults(startTime);
        }

        private IEnumerator Simulate()
        {
            long startTime = TimeUtility.EpochSeconds();
            int loop = 0;
            while (loop < Turns)
            {
                loop++;
                for (int i = 0; i < Players; i++)
                {
                    PlayerTurn(SimPlayers[i]);
                }

                if (loop % 1 == 0)
                {
                    yield return UpdateDisplayedStatistics();
                }
                StatusText.text = "Turn: " + loop;
                // Logs elapsed real time every 1000 loops.
                if (loop % 1000 == 0)
                {
                    Logging.Log("Time elapsed: " + TimeUtility.SecondsToHoursMinutesSeconds(TimeUtility.EpochSeconds() - startTime));
                }
                // The clock advances only after all players have taken their turn at the same
                // timestamp.
                m_currentTime += TimeStep;
            }

            WriteResults(startTime);
        }

        private void WriteResults(long startTime)
        {
            // With several players, a combined export is written plus one export each for the
            // strings "1" to "5", which are the UIDs Start gives the first five players.
            if (Players > 1)
            {
                m_dataExport.ExportMultiplePlayers();
                for (int i = 1; i <= 5; i++)
                {
                    m_dataExport.ExportData(i.ToString());
                }
            }
            else
            {
                m_dataExport.ExportData("1");
                // With a single player, its full PlayerData is also saved as JSON.
                JsonUtil.Save(SimPlayers[0].Player, "simplayer_1.json");
            }

            StatusText.text = "Completed in " + TimeUtility.SecondsToHoursMinutesSeconds(TimeUtility.EpochSeconds() - startTime);
            Logging.Log("Done");
        }

        private object UpdateDisplayedStatistics()
        {
            string statusText = string.Empty;

            Averages(out var customers, out var cash, out var businesses, out var earnings, out var tokens);
            statusText += String.Format("BusinessCount: {0}\nEarnings: {1}", businesses, Format.Money(earnings));
            statusText += "\nCustomers: " + Format.Customers(customers);
            statusText += "\nCash: " + Format.Money(cash);
            statusText += "\n";
            // Float division, so when no steals have happened the average prints as NaN rather
            // than throwing.
            statusText += String.Format("\nSteals: {0}, AvgPhs: {1:##.##}, ShieldHit:{2}, CustomerHit: {3}", m_stealing.Count, (float)m_stealing.Placeholders / (float)m_stealing.Count, m_stealing.ShieldHit, m_stealing.CustomersHit);
            // The guard avoids an integer division by zero when no real steals have happened.
            statusText += String.Format("\nAvgRealSteal: {0:D}", m_stealing.RealSteals > 0 ? m_stealing.RealCustomersStolen / m_stealing.RealSteals : 0);
            statusText += String.Format("\nAvgTokensEarned: {0}", tokens);
            DetailText.text = statusText;
            return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Sums each value over all players, then divides by the player count. Integer division
        /// truncates; for example, 17 tokens across 10 players averages 1.
        /// </summary>
        private void Averages(out long customers, out BigInt cash, out int businesses, out BigInt earnings, out int tokens)
        {
            customers = 0;
            cash = 0;
            businesses = 0;
            earnings = 0;
            tokens = 0;
            foreach (var simP in SimPlayers)
            {
                customers += simP.Player.Customers;
                cash += simP.Player.Cash;
                businesses += simP.Player.Businesses.Count;
                earnings += simP.Player.Earnings;
                tokens += simP.TokensEarned;
            }
            tokens /= SimPlayers.Count;
            earnings /= SimPlayers.Count;
            customers /= SimPlayers.Count;
            cash /= SimPlayers.Count;
            businesses /= SimPlayers.Count;
        }

        public void SavePvPGroupData(long groupId, PvPGroupData data)
        {
            // Uses CurrentPlayer, which PlayerTurn sets at the start of each turn, so the save is
            // attributed to the player whose engine is stepping.
            m_pvp.SavePvPGroupData(groupId, CurrentPlayer.Player.UID, data);
        }

        public void FindStealTargets()
        {
            CurrentPlayer.Player.StealTargets = m_stealing.FindStealTargets();
        }

        public void RemoveCustomersFromTarget(StealTarget stealTarget)
        {
            m_stealing.StealFromTarget(stealTarget);
        }

        public void RemoveShieldFromTarget(StealTarget stealTarget)
        {
            // Shield removal goes through the same steal routine as customer removal.
            m_stealing.StealFromTarget(stealTarget);
        }

        public void SetEngine(Engine engine)
        {
        }

        public void ProcessPayments(string paymentProvider)
        {
        }

        // Events

        public void OnPurchaseBusiness(BusinessData business)
        {
        }
        /// <summary>
        /// Engine event callbacks are accepted and ignored; statistics are read from PlayerData
        /// after each turn.
        /// </summary>
        public void OnUpgradeBusiness(BusinessData business)
        {
        }
        public void OnPurchaseMarket(AreaData area)
        {
        }
        public void OnEconomyUpdate()
        {
        }
        public void OnSpinsUpdate()
        {
        }
        public void OnSpin(int resultSector, int cheatSector)
        {
        }
        public void OnStealRequest()
        {
        }
        public void OnStealResult(int target)
        {
        }
        public void OnProduction(ProductionData production)
        {
        }
        public void OnIndustryPerkUpdated(PerkData industryPerk)
        {
        }
        public void OnRecalculateEarnings(BusinessData bd)
        {
        }
        public void OnPlayerLevelUp(PlayerLevelConfigurationRow levelUpData)
        {
        }
    }
}
