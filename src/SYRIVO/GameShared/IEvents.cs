namespace SYRIVO.GameShared
{
    /// <summary>
    /// Game events raised by the engine through its EventsDistributor to every listener: the
    /// client, the task trackers and the PvP event model.
    /// </summary>
    public interface IEvents
    {
        void OnPurchaseBusiness(BusinessData business);
        void OnUpgradeBusiness(BusinessData business);
        void OnPurchaseMarket(AreaData area);
        void OnEconomyUpdate();
        void OnSpinsUpdate();
        void OnSpin(int resultSector, int cheatSector);
        void OnStealRequest();
        void OnStealResult(int target);
        void OnProduction(ProductionData production);
        void OnIndustryPerkUpdated(PerkData industryPerk);
        void OnRecalculateEarnings(BusinessData bd);
        void OnPlayerLevelUp(PlayerLevelConfigurationRow levelUpData);
    }
}
