/*
 * Load reads every configuration table through the file handler and assembles one
 * EngineConfigurationData. The business configuration is loaded before the markets because each
 * row of businesses.csv is resolved against the economy model names in it. The Chance sector table
 * is read once and handed to every spinner. Table parses one file into rows, Row additionally
 * requires exactly one row, and both route failures through Convert so each error names its file.
 * LoadMarkets and LoadTutorial turn intermediate CSV row types into the game's configuration
 * objects.
 */
using System;
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Builds the whole EngineConfigurationData from the configuration tables, read through a file
    /// handler. A table that can't be read or converted throws an exception naming its file.
    /// </summary>
    public class ConfigurationDataLoader
    {
        /// <summary>
        /// Spinners looked up by file name (Player.SpinnerConfiguration); they share the Chance
        /// sector table.
        /// </summary>
        public static readonly string[] SpinnerFiles = { "spinner.csv", "spinner_simulator.csv", "spinner_tutorial.csv" };

        /// <summary>
        /// Set once in the constructor; each Table call asks it for one file's text through
        /// Load(fileName).
        /// </summary>
        public IConfigurationFileHandler FileHandler { get; private set; }

        public ConfigurationDataLoader(IConfigurationFileHandler fileHandler)
        {
            FileHandler = fileHandler;
        }

        public EngineConfigurationData Load()
        {
            EngineConfigurationData data = new EngineConfigurationData();

            // Row throws unless gameconfiguration.csv holds exactly one data row.
            data.GameConfiguration = Row<GameConfigurationRow>("gameconfiguration.csv");
            data.BusinessConfiguration = LoadBusinessConfiguration();
            // Must come after the business configuration: each business row's Model name is looked
            // up in BusinessConfiguration.Data, and an unknown name throws.
            data.MarketConfiguration = LoadMarkets(data.BusinessConfiguration);

            data.SpinnerConfigurations = new Dictionary<string, SpinnerConfiguration>();
            // Read once; every spinner below, the boost spinner included, stores this same list
            // instance as its ChanceData, so a change made through one spinner is seen by all.
            List<ChanceSectorDataRow> chance = Table<ChanceSectorDataRow>("spinner_chance.csv");
            foreach (string file in SpinnerFiles)
            {
                // The dictionary gets one entry per name in SpinnerFiles, keyed by file name; the
                // boost spinner is kept in its own field and is not in it.
                data.SpinnerConfigurations[file] = LoadSpinner(file, chance);
            }
            data.BoostSpinnerConfiguration = LoadSpinner("spinner_boost.csv", chance);

            data.MarketingCampaignConfiguration = new MarketingCampaignConfiguration();
            data.MarketingCampaignConfiguration.Campaigns = Table<CampaignConfiguration>("marketing_campaigns.csv");

            data.PerkDataConfiguration = new PerkDataConfiguration();
            data.PerkDataConfiguration.Perks = Table<Perk>("perks.csv");
            data.PerkDataConfiguration.PerkProbabilities = Table<PerkProbabilitiesConfiguration>("perk_probabilities.csv");

            data.SynergyConfiguration = new SynergyDataConfiguration();
            data.SynergyConfiguration.Configuration = Row<SynergyConfigurationRow>("synergy_configuration.csv");
            data.SynergyConfiguration.Synergies = Table<SynergyListRow>("synergies.csv");

            data.IapConfiguration = new IapConfiguration();
            data.IapConfiguration.Iaps = Table<IapConfigurationRow>("iaps.csv");

            data.PlayerLevelConfiguration = new PlayerLevelConfiguration();
            data.PlayerLevelConfiguration.Levels = Table<PlayerLevelConfigurationRow>("player_levels.csv");

            data.RewardConfiguration = new RewardConfiguration(Table<RewardConfigurationRow>("rewards.csv"));

            data.LeaderboardBracketConfiguration = new LeaderboardBracketConfiguration();
            data.LeaderboardBracketConfiguration.Configurations = Table<LeaderboardBracketConfigurationRow>("leaderboard_brackets.csv");

            data.PvPEventRewardConfiguration = new PvPEventRewardConfiguration();
            data.PvPEventRewardConfiguration.Rewards = Table<PvPEventRewardRow>("pvp_event_rewards.csv");

            // The events themselves come from the game server.
            data.PvPEvents = new List<PvPEvent>();
            // Map drops and tasks are stored as their raw row lists, without a wrapping
            // configuration object.
            data.MapDropConfiguration = Table<MapDropItemRow>("mapdrops.csv");
            data.TutorialConfiguration = LoadTutorial();
            data.Tasks = Table<TaskConfiguration>("tasks.csv");

            return data;
        }

        /// <summary>
        /// Reads and converts one table; any failure is rethrown naming the file.
        /// </summary>
        private List<T> Table<T>(string fileName) where T : BaseRow, new()
        {
            // The lambda defers both the file read and the parse, so a file handler failure and a
            // DataTable FormatException are both caught by Convert and reported with this file
            // name.
            return Convert(fileName, () => new DataTable<T>(FileHandler.Load(fileName)).Data);
        }

        /// <summary>
        /// Runs one conversion of a table's data; any failure is rethrown naming the file.
        /// </summary>
        private static T Convert<T>(string fileName, Func<T> convert)
        {
            try
            {
                return convert();
            }
            catch (Exception e)
            {
                throw new Exception("Configuration table " + fileName + " failed to load: " + e.Message, e);
            }
        }

        /// <summary>
        /// The one row of a single-row table.
        /// </summary>
        private T Row<T>(string fileName) where T : BaseRow, new()
        {
            List<T> rows = Table<T>(fileName);
            // An empty table fails as well as one with two or more rows, e.g. "0 rows instead of
            // 1".
            if (rows.Count != 1)
            {
                throw new Exception("Configuration table " + fileName + " failed to load: " + rows.Count + " rows instead of 1");
            }
            return rows[0];
        }

        /// <summary>
        /// Each economy model is the rows of business_economy.csv with its name, in level order.
        /// </summary>
        private BusinessConfiguration LoadBusinessConfiguration()
        {
            BusinessConfiguration config = new BusinessConfiguration();

            // Rows are appended to their model in the order they appear in the file; no level
            // column is read, so row position alone decides which level a row describes.
            foreach (BusinessModelCsvRow row in Table<BusinessModelCsvRow>("business_economy.csv"))
            {
                // GetModelIndex scans linearly, so a name not seen before gets the next index;
                // rows for A, B, A give Data[0] = A with two rows and Data[1] = B with one.
                int model = config.GetModelIndex(row.Model);
                if (model == -1)
                {
                    model = config.Data.Count;
                    config.Data.Add(new BusinessEconomyConfiguration(row.Model));
                }
                // CashRequired arrives as text and is parsed by BigInt.Parse here; a bad value is
                // reported naming business_economy.csv, like a table failure.
                config.Data[model].Data.Add(new BusinessEconomyRow(row.CustomersRequired, Convert("business_economy.csv", () => BigInt.Parse(row.CashRequired)), row.EarnRate, row.CycleTime));
            }

            // The levels and the three lookup tables come from their own files and do not depend
            // on the economy models read above.
            config.Levels = new BusinessLevels(Table<BusinessLevelRow>("business_levels.csv"));
            config.EarningMultiplier = new BusinessLookupTable(Table<BusinessLookupRow>("earning_multiplier.csv"));
            config.UpgradeCostMultiplier = new BusinessLookupTable(Table<BusinessLookupRow>("upgrade_cost_multiplier.csv"));
            config.PurchasePrice = new BusinessLookupTable(Table<BusinessLookupRow>("purchase_price.csv"));
            return config;
        }

        /// <summary>
        /// Areas are listed by code, so Areas[code] is the area with that code.
        /// </summary>
        private MarketConfiguration LoadMarkets(BusinessConfiguration businessConfiguration)
        {
            MarketConfiguration markets = new MarketConfiguration();
            markets.Areas = new List<Area>();
            markets.PurchasePrices = new List<long>();

            foreach (MarketCsvRow row in Table<MarketCsvRow>("markets.csv"))
            {
                // Codes must run 0, 1, 2, … in file order; rows with codes 0, 1, 3 throw at the
                // third row with "market code 3 is not 2". This is what lets Areas[code] and
                // Areas[row.Market] index by code.
                if (row.Code != markets.Areas.Count)
                {
                    throw new Exception("Configuration table markets.csv failed to load: market code " + row.Code + " is not " + markets.Areas.Count);
                }
                // The Area constructor receives the raw ';'-separated connection strings; any
                // exception it raises is rethrown naming markets.csv.
                markets.Areas.Add(Convert("markets.csv", () => new Area(row.Name, row.Code, row.CashCost, row.MapIndex, row.LandConnections, row.SeaConnections)));
            }

            foreach (BusinessCsvRow row in Table<BusinessCsvRow>("businesses.csv"))
            {
                int model = businessConfiguration.GetModelIndex(row.Model);
                // Market is used directly as an index into Areas, so it is checked against the
                // range that the code check above guarantees is contiguous.
                if (row.Market < 0 || row.Market >= markets.Areas.Count || model == -1)
                {
                    throw new Exception("Configuration table businesses.csv failed to load: business " + row.Key + " names an unknown market or model");
                }
                Business business = new Business();
                business.Key = row.Key;
                business.Name = row.Name;
                // The business stores the index into BusinessConfiguration.Data, not the model
                // name.
                business.Model = model;
                business.Order = row.Order;
                // Businesses are appended to their market in file order; Order is copied as given
                // and is neither checked nor used for sorting here.
                markets.Areas[row.Market].Businesses.Add(business);
            }
            return markets;
        }

        private SpinnerConfiguration LoadSpinner(string fileName, List<ChanceSectorDataRow> chance)
        {
            SpinnerConfiguration spinner = new SpinnerConfiguration();
            spinner.Data = Table<SpinnerDataRow>(fileName);
            // Assigns the shared list, not a copy.
            spinner.ChanceData = chance;
            return spinner;
        }

        /// <summary>
        /// Trigger and action cells are ';'-separated "Type:Value" items, e.g. "View:Map;Cash:50".
        /// The tutorial version is the highest Version of its steps.
        /// </summary>
        private TutorialConfiguration LoadTutorial()
        {
            TutorialConfiguration tutorial = new TutorialConfiguration();
            tutorial.Steps = new List<TutorialStepConfiguration>();

            foreach (TutorialStepCsvRow row in Table<TutorialStepCsvRow>("tutorial.csv"))
            {
                TutorialStepConfiguration step = new TutorialStepConfiguration();
                step.Id = row.Id;
                // DataTable leaves a field null when its cell is empty, so these two are
                // normalised to empty strings.
                step.Sequence = row.Sequence ?? string.Empty;
                step.Description = row.Description ?? string.Empty;
                step.Track = row.Track;
                step.Restart = row.Restart;
                // All four trigger and action lists are created for every step, empty when their
                // cell was empty.
                step.ActivationTriggers = new List<TutorialTriggerConfiguration>();
                foreach (string[] item in TutorialItems(row.ActivationTriggers))
                {
                    step.ActivationTriggers.Add(new TutorialTriggerConfiguration { Type = item[0], Value = item[1] });
                }
                step.DeactivationTriggers = new List<TutorialTriggerConfiguration>();
                foreach (string[] item in TutorialItems(row.DeactivationTriggers))
                {
                    step.DeactivationTriggers.Add(new TutorialTriggerConfiguration { Type = item[0], Value = item[1] });
                }
                step.OnEnterActions = new List<TutorialActionConfiguration>();
                foreach (string[] item in TutorialItems(row.OnEnterActions))
                {
                    step.OnEnterActions.Add(new TutorialActionConfiguration { Type = item[0], Value = item[1] });
                }
                step.OnExitActions = new List<TutorialActionConfiguration>();
                foreach (string[] item in TutorialItems(row.OnExitActions))
                {
                    step.OnExitActions.Add(new TutorialActionConfiguration { Type = item[0], Value = item[1] });
                }
                tutorial.Steps.Add(step);
                // Each row raises the version to its own when higher; rows with versions 3, 5 and
                // 4 leave 5, unless Version already started above that.
                tutorial.Version = Math.Max(tutorial.Version, row.Version);
            }
            return tutorial;
        }

        /// <summary>
        /// Splits each item at its first colon only, always giving two parts: "Cash:50" gives Cash
        /// and 50, "Url:a:b" gives Url and a:b, and "Skip" gives Skip and an empty value, so
        /// LoadTutorial can read item[0] and item[1].
        /// </summary>
        private static List<string[]> TutorialItems(string[] cells)
        {
            List<string[]> items = new List<string[]>();
            // Null when the cell was empty, because DataTable skips empty cells.
            if (cells != null)
            {
                foreach (string cell in cells)
                {
                    int colon = cell.IndexOf(':');
                    items.Add(colon < 0
                        ? new string[] { cell, string.Empty }
                        : new string[] { cell.Substring(0, colon), cell.Substring(colon + 1) });
                }
            }
            return items;
        }
    }

    /// <summary>
    /// A row of markets.csv; connections are ';'-separated area codes.
    /// </summary>
    public class MarketCsvRow : BaseRow
    {
        public int Code;
        public string Name;
        public long CashCost;
        public int MapIndex;
        public string LandConnections;
        public string SeaConnections;
    }

    /// <summary>
    /// A row of businesses.csv: a business of market Market, its economy model by name.
    /// </summary>
    public class BusinessCsvRow : BaseRow
    {
        public int Key;
        public int Market;
        public int Order;
        public string Name;
        public string Model;
    }

    /// <summary>
    /// A row of business_economy.csv: one level of the economy model named Model.
    /// </summary>
    public class BusinessModelCsvRow : BusinessEconomyCsvRow
    {
        public string Model;
    }

    /// <summary>
    /// A row of tutorial.csv. The step's main sequence is the empty Sequence.
    /// </summary>
    public class TutorialStepCsvRow : BaseRow
    {
        public int Version;
        public string Id;
        public string Sequence;
        public string Description;
        public bool Track;
        public bool Restart;
        /// <summary>
        /// Declared as string[] so DataTable splits these cells on ';' and trims the items,
        /// dropping empty ones.
        /// </summary>
        public string[] ActivationTriggers;
        public string[] DeactivationTriggers;
        public string[] OnEnterActions;
        public string[] OnExitActions;
    }
}
