using SYRIVO.GameShared;

namespace Simulator
{
    /// <summary>
    /// Carries out an advisor's advice on the simulated player's engine, as the player's button
    /// would.
    /// </summary>
    public class EconomyAdviceExecutor
    {
        /// <summary>
        /// True when the engine accepted the action; advice of any other type does nothing and
        /// gives false.
        /// </summary>
        public bool ExecuteAdvice(SimPlayer player, EconomyAdvice advice)
        {
            EconomyModel economy = player.Engine.Economy;
            switch (advice.Type)
            {
                case EconomyAdviceType.PurchaseBusiness:
                    return economy.PurchaseBusiness(advice.Area, advice.Business);
                case EconomyAdviceType.UpgradeBusiness:
                    return economy.UpgradeBusiness(advice.BusinessData);
                case EconomyAdviceType.PurchaseMarket:
                    return economy.PurchaseMarket(advice.Area.Code);
            }
            return false;
        }
    }
}
