namespace SYRIVO.GameShared
{
    /// <summary>
    /// Engine object that contains all the game logic and drives that
    /// </summary>
    public class Engine : ITimeHandler
    {
        /// <summary>
        /// Server-side constructor: not a client environment, with a debug log that discards
        /// output.
        /// </summary>
        public Engine(EngineConfigurationData data, PlayerData player, IEvents eventHandler, IAnalyticsEventHandler analyticsHandler, 
            IServerDataHandler serverDataHandler)
            : this(false, data, player, eventHandler, analyticsHandler, serverDataHandler, new DummyDebugLog())
        {            
        }

        /// <summary>
        /// Construction order matters: ServerData, Player and Configuration must be set before the
        /// models, because each model receives this Engine in its constructor.
        /// </summary>
        public Engine(bool clientEnvironment, EngineConfigurationData data, PlayerData player, IEvents eventHandler, 
            IAnalyticsEventHandler analyticsHandler, IServerDataHandler serverDataHandler, IDebugLog debugHandler)
        {
            Debug = debugHandler;
            ClientEnvironment = clientEnvironment;
            Configuration = data;

            Cache = new DataCache();

            Distributor = new EventsDistributor();
            Distributor.AddListener(eventHandler);

            ServerData = serverDataHandler;
            // The handler gets a back reference before any model exists.
            ServerData.SetEngine(this);

            Analytics = analyticsHandler;

            Player = player;
            // Player data is validated before any model reads it.
            Player.Validate();

            Tutorial = new TutorialModel(this);

            Synergies = new SynergyModel(this);

            Perk = new PerkModel(this);

            Economy = new EconomyModel(this);

            Spinner = new SpinnerModel(this);

            Steal = new StealModel(this);

            PlayerLevel = new PlayerLevelModel(this);

            Rewards = new RewardModel(this);

            Tasks = new TaskModel(this);

            PvPEvents = new PvPEvents(this);
            PvPEvents.RewardConfiguration = data.PvPEventRewardConfiguration;
            // PvP events are configured before synergies are calculated and before the map drop
            // model is created.
            PvPEvents.SetEvents(data.PvPEvents);

            // Synergies are calculated once all models exist, so that their results are available
            // from the start.
            Synergies.CalculateSynergies();

            // Created last; its random generator is seeded from Player.MapDropSeed.
            MapDrop = new MapDropModel(this);
        }

        #region Property

        /// <summary>
        /// Contains all the game logic regarding the economy of the player
        /// cash, hard currency, businesses, market
        /// </summary>
        public EconomyModel Economy
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains all the game logic regarding to the spinner
        /// </summary>
        public SpinnerModel Spinner
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains all the game logic regarding stealing customers from other players
        /// </summary>
        public StealModel Steal
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains all the game logic regarding the industry Perks
        /// </summary>
        public PerkModel Perk
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains the player specific data
        /// </summary>
        public PlayerData Player
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains all the game logic about the PvP events and the actions the
        /// player takes in them and the rewards they receive
        /// </summary>
        public PvPEvents PvPEvents
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains the status and all the active synergies of the player
        /// </summary>
        public SynergyModel Synergies
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains all the game logic regarding the map drop
        /// </summary>
        public MapDropModel MapDrop
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains all the game logic regarding the level of the player
        /// </summary>
        public PlayerLevelModel PlayerLevel
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains all the game logic regarding the tutorial the player is going through
        /// </summary>
        public TutorialModel Tutorial
        {
            get;
            private set;
        }

        /// <summary>
        /// Contains all the game logic regarding the rewards the player is eligible for
        /// </summary>
        public RewardModel Rewards
        {
            get;
            private set;
        }

        /// <summary>
        /// Operation recorder is used by the client to record every operation the 
        /// player does within the game.
        /// </summary>
        public IOperationRecorder OperationRecorder
        {
            // Stays null on the server unless assigned; in that case AddOperation records nothing
            // and returns -1.
            get;
            set;
        }

        /// <summary>
        /// Containts all the game logic regarding the tasks the player can do
        /// </summary>
        public TaskModel Tasks
        {
            get;
            private set;
        }

        public DataCache Cache
        {
            get;
            private set;
        }

        public IAnalyticsEventHandler Analytics
        {
            get;
            private set;
        }

        /// <summary>
        /// Simulation time in epoch seconds, set only by StepTime; new operations are stamped with
        /// it.
        /// </summary>
        public long Timestamp
        {
            get;
            private set;
        }

        public EventsDistributor Distributor
        {
            get;
            private set;
        }

        public IServerDataHandler ServerData
        {
            get;
            private set;
        }

        public EngineConfigurationData Configuration
        {
            get;
            private set;
        }

        /// <summary>
        /// Set to false when running on the server
        /// </summary>
        public bool ClientEnvironment { get; set; }

        public IDebugLog Debug { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Stops PvP tracking for the old player before the swap. Models that copied seeds from the
        /// previous player keep them.
        /// </summary>
        public void ChangePlayer(PlayerData player)
        {
            PvPEvents.StopTracking();
            Player = player;
        }

        /// <summary>
        /// Step the player to the given timestamp
        /// </summary>
        /// <param name="timestamp">Epoch time in seconds</param>
        /// <returns>True if successful, false if input was invalid</returns>
        public bool StepTime(long timestamp)
        {
            // Time may not run backwards; playback treats false as a rejected operation.
            if (timestamp < Player.LastActive) return false;

            Timestamp = timestamp;

            // Time-based systems advance only when time actually moves, so repeated operations at
            // the same second earn nothing twice.
            if (timestamp > Player.LastActive)
            {
                PvPEvents.StepTo(timestamp);

                Spinner.AwardSpins(timestamp);

                Economy.StepTimeTo(timestamp);

                MapDrop.StepTo(timestamp);
            }

            // Tasks and tutorial are stepped on every call, even when the timestamp is unchanged.
            Tasks.StepTo(timestamp);

            Tutorial.StepTo(timestamp);

            // Updated last, so the models above still compare against the previous LastActive.
            Player.LastActive = timestamp;

            return true;
        }


        /// <summary>
        /// Records an operation stamped with the current engine time. Returns its Id, or -1 when no
        /// recorder is set.
        /// </summary>
        public long AddOperation(Operation.OperationType type, long p1, long p2, string data)
        {
            if (OperationRecorder != null)
            {
                var op = new Operation(EpochSeconds, type, p1, p2, data);
                OperationRecorder.Add(op);
                return op.Id;
            }

            return -1;
        }

        /// <summary>
        /// Adds an operation to the list
        /// </summary>
        public long AddOperation(Operation.OperationType type)
        {
            // -1 marks an unused parameter; playback checks such as Parameter2 >= 0 rely on this.
            return AddOperation(type, -1, -1, null);
        }

        /// <summary>
        /// Add an operation without parameters, but with data
        /// </summary>
        /// <returns>The operation ID</returns>
        public long AddOperation(Operation.OperationType type, string data)
        {
            return AddOperation(type, -1, -1, data);
        }

        /// <summary>
        /// Add an operation with one parameter, no data
        /// </summary>
        /// <returns>The operation ID</returns>
        public long AddOperation(Operation.OperationType type, long parameter1)
        {
            return AddOperation(type, parameter1, -1, null);
        }

        /// <summary>
        /// Add an operation with one parameter and data
        /// </summary>
        /// <returns>The operation ID</returns>
        public long AddOperation(Operation.OperationType type, long parameter1, string data)
        {
            return AddOperation(type, parameter1, -1, data);
        }

        /// <summary>
        /// Add an operation with two parameters
        /// </summary>
        /// <returns>The operation ID</returns>
        public long AddOperation(Operation.OperationType type, long p1, long p2)
        {
            return AddOperation(type, p1, p2, null);
        }
        #endregion

        public long EpochSeconds
        {
            get { return Timestamp; }
        }
    }
}
