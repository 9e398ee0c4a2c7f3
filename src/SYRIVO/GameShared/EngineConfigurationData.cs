/*
 * Bundles every configuration table the Engine reads into one object that is passed to its
 * constructor and kept as Engine.Configuration. MapDropModel reads its drop table from it, and the
 * constructor passes PvPEventRewardConfiguration and the PvPEvents list to the PvPEvents model.
 */
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    public class EngineConfigurationData
    {
        public MarketConfiguration MarketConfiguration;
        public GameConfigurationRow GameConfiguration;
        public BusinessConfiguration BusinessConfiguration;
        public LeaderboardBracketConfiguration LeaderboardBracketConfiguration;
        public MarketingCampaignConfiguration MarketingCampaignConfiguration;
        public PerkDataConfiguration PerkDataConfiguration;
        public PvPEventRewardConfiguration PvPEventRewardConfiguration;
        public IapConfiguration IapConfiguration;
        /// <summary>
        /// Spinner configurations are looked up by string key, while BoostSpinnerConfiguration is
        /// held separately, outside this dictionary.
        /// </summary>
        public Dictionary<string, SpinnerConfiguration> SpinnerConfigurations;
        public SpinnerConfiguration BoostSpinnerConfiguration;
        public SynergyDataConfiguration SynergyConfiguration;
        public PlayerLevelConfiguration PlayerLevelConfiguration;
        public RewardConfiguration RewardConfiguration;
        public List<PvPEvent> PvPEvents;
        public List<MapDropItemRow> MapDropConfiguration;
        public TutorialConfiguration TutorialConfiguration;
        public List<TaskConfiguration> Tasks;
    }
}
