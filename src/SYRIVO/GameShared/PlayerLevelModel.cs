using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// The player's level, reached by earning rate: a level's RevenueRequired is in whole money
    /// units per hour, compared with the earnings per hour in cents. Reaching a level gives its
    /// reward and raises OnPlayerLevelUp.
    /// </summary>
    public class PlayerLevelModel : ModelBase
    {
        /// <summary>
        /// The kinds of level-up reward the popup shows; the last three are unlocks named in a
        /// reward's Special list.
        /// </summary>
        public enum LevelUpRewardType
        {
            Spins,
            Cash,
            HardCurrency,
            Customers,
            InnovationToken,
            MarketExpansion,
            SpinnerChanceSector,
            SpinnerJackpot,
            SpinnerStealSector,
        }

        public PlayerLevelModel(Engine engine) : base(engine)
        {
        }

        public PlayerLevelConfiguration PlayerLevelConfiguration
        {
            get { return Config.PlayerLevelConfiguration; }
        }

        private PlayerLevelConfigurationRow GetLevel(int level)
        {
            foreach (PlayerLevelConfigurationRow row in PlayerLevelConfiguration.Levels)
            {
                if (row.Level == level)
                {
                    return row;
                }
            }
            return null;
        }

        private static BigInt RequiredEarningsPerHour(PlayerLevelConfigurationRow row)
        {
            return row == null ? new BigInt(0L) : new BigInt(100L).Mult(row.RevenueRequired);
        }

        /// <summary>
        /// Raises the level by one when the earnings reach the next level. One level per call:
        /// the client calls again when the level-up popup closes.
        /// </summary>
        public void CalculatePlayerLevel()
        {
            PlayerLevelConfigurationRow next = GetLevel(Player.Level + 1);

            if (next != null && new BigInt(Player.Earnings).Mult(60L).Compare(RequiredEarningsPerHour(next)) >= 0)
            {
                Player.Level = next.Level;
                if (!string.IsNullOrEmpty(next.Reward))
                {
                    Engine.Rewards.ClaimReward(next.Reward, "levelup");
                }
                EventDistributor.OnPlayerLevelUp(next);
            }
        }

        /// <summary>
        /// Earnings per hour, in cents, that the current and the next level require. At the last
        /// level both are the current one's.
        /// </summary>
        public void RequiredExp(out BigInt current, out BigInt next)
        {
            current = RequiredEarningsPerHour(GetLevel(Player.Level));
            PlayerLevelConfigurationRow nextLevel = GetLevel(Player.Level + 1);
            next = nextLevel == null ? current : RequiredEarningsPerHour(nextLevel);
        }

        /// <summary>
        /// Progress from the current level's requirement to the next one's, 0 to 1.
        /// </summary>
        public float GetPercentageToNextLevel()
        {
            BigInt current, next;
            RequiredExp(out current, out next);

            if (next.Compare(current) <= 0)
            {
                return 1f;
            }

            double earned = new BigInt(Player.Earnings).Mult(60L).DoubleValue() - current.DoubleValue();
            return (float)Math.Max(0, Math.Min(1, earned / (next.DoubleValue() - current.DoubleValue())));
        }

        public RewardConfigurationRow GetLevelUpReward(PlayerLevelConfigurationRow levelUpData)
        {
            return string.IsNullOrEmpty(levelUpData.Reward) ? null : Config.RewardConfiguration.FindReward(levelUpData.Reward);
        }

        public override void StepTo(long timestamp)
        {
        }
    }
}
