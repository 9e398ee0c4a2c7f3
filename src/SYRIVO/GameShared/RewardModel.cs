using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Gives the player named rewards from the reward configuration: for tasks, level-ups and the
    /// one-time Facebook login.
    /// </summary>
    public class RewardModel : ModelBase
    {
        public const string FacebookReward = "FacebookReward";

        public RewardModel(Engine engine) : base(engine)
        {
        }

        /// <summary>
        /// Gives everything in the named reward; source names it in analytics. Returns false for
        /// an unknown name. Of the special rewards only SpinnerJackpot changes the engine: it
        /// turns the jackpot on.
        /// </summary>
        public bool ClaimReward(string name, string source)
        {
            RewardConfigurationRow reward = Config.RewardConfiguration.FindReward(name);
            if (reward == null)
            {
                Engine.Debug.Log("Reward not found: " + name);
                return false;
            }

            if (reward.Spins > 0)
            {
                Engine.Spinner.AddSpins(reward.Spins, true);
            }

            if (reward.Cash > 0)
            {
                BigInt cash = new BigInt(reward.Cash).Mult(100L);
                Analytics.Session.CashGainedOther.Add(cash);
                Economy.AddCash(cash);
            }

            if (reward.RevenueMinutes > 0)
            {
                BigInt cash = new BigInt(Player.Earnings).Mult((long)reward.RevenueMinutes);
                Analytics.Session.CashGainedOther.Add(cash);
                Economy.AddCash(cash);
            }

            if (reward.HardCurrency > 0)
            {
                Analytics.Session.HardCurrencyGainedOther += (int)reward.HardCurrency;
                Economy.AddHardCurrencyFree(reward.HardCurrency, source);
            }

            if (reward.Customers > 0)
            {
                Analytics.Session.CustomersGainedOther += reward.Customers;
                Economy.AddCustomers(reward.Customers);
            }

            if (reward.InnovationTokens > 0)
            {
                Economy.AddInnovationTokens(reward.InnovationTokens);
            }

            if (reward.MarketTokens > 0)
            {
                Economy.AddMarketPurchaseTokens(reward.MarketTokens);
            }

            foreach (string special in reward.GetSpecialList())
            {
                PlayerLevelModel.LevelUpRewardType type;
                if (Enum.TryParse(special, true, out type) && type == PlayerLevelModel.LevelUpRewardType.SpinnerJackpot)
                {
                    Player.SetFlag(PlayerFlags.SpinnerJackpotActive);
                }
            }

            return true;
        }

        /// <summary>
        /// Gives the Facebook login reward once per player, and records it.
        /// </summary>
        public void ClaimFacebookLoginRewards()
        {
            if (Player.FacebookLoginRewardGiven)
            {
                return;
            }

            Player.FacebookLoginRewardGiven = true;
            ClaimReward(FacebookReward, "facebook");
            Engine.AddOperation(Operation.OperationType.ClaimFacebookReward);
        }

        public override void StepTo(long timestamp)
        {
        }
    }
}
