/*
 * Shared base for engine models. It keeps the Engine passed to its constructor and exposes the
 * engine's player, configuration, event distributor, analytics and economy as read-only shortcuts,
 * each read through Engine on every access. Subclasses implement StepTo to advance their state.
 */
namespace SYRIVO.GameShared
{
    public abstract class ModelBase
    {
        /// <summary>
        /// Advances the model to the given timestamp; TaskModel uses it to refill scheduled tasks
        /// and save tracker data.
        /// </summary>
        public abstract void StepTo(long timestamp);

        protected ModelBase(Engine engine)
        {
            Engine = engine;
        }

        public Engine Engine { get; private set; }

        public PlayerData Player
        {
            get
            {
                return Engine.Player;
            }
        }

        public EngineConfigurationData Config
        {
            get
            {
                return Engine.Configuration;
            }
        }

        public IEvents EventDistributor
        {
            get
            {
                return Engine.Distributor;
            }
        }

        public IAnalyticsEventHandler Analytics
        {
            get
            {
                return Engine.Analytics;
            }
        }

        public GameConfigurationRow GameConfiguration
        {
			get
			{
				return Engine.Configuration.GameConfiguration;
			}
        }

        public EconomyModel Economy
        {
            get
            {
                return Engine.Economy;
            }
        }
    }
}
