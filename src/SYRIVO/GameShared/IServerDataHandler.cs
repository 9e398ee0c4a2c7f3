namespace SYRIVO.GameShared
{
    /// <summary>
    /// The engine's link to the data that only a server holds: other players to steal from, PvP
    /// group scores and payments. FindStealTargets fills Player.StealTargets and ProcessPayments
    /// fills Player.RecentPurchases.
    /// </summary>
    public interface IServerDataHandler
    {
        void SetEngine(Engine engine);
        void FindStealTargets();
        void RemoveCustomersFromTarget(StealTarget stealTarget);
        void RemoveShieldFromTarget(StealTarget stealTarget);
        void SavePvPGroupData(long groupId, PvPGroupData data);
        void ProcessPayments(string paymentProvider);
    }
}
