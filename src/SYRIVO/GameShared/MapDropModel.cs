/*
 * Manages the single pending map drop. StepTo spawns a drop once player flag 1 is set, no drop is
 * pending and the cooldown has passed. CollectDrop pays the drop out as cash or spins, clears it
 * and schedules the next one. The random generator is seeded from Player.MapDropSeed, and the seed
 * is written back after each draw so the next draw continues from the stored state. Drop state
 * lives in PlayerData: MapDropCurrentId, where 0 means no drop, and MapDropNextAvailableAt.
 */
using System;
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    public class MapDropModel : ModelBase
    {
        /// <summary>
        /// Can be replaced through SetRandomImplementation, and every draw from it is followed by
        /// storing GetSeed back on the player.
        /// </summary>
        private IGameRandom m_random;

        public MapDropModel(Engine engine): base(engine)
        {
            m_random = new GameRandom(engine.Player.MapDropSeed);
        }

        public List<MapDropItemRow> MapDrops
        {
            get
            {
                return Engine.Configuration.MapDropConfiguration;
            }
        }

        public void SetRandomImplementation(IGameRandom random)
        {
            m_random = random;
        }

        public override void StepTo(long timestamp)
        {
            // An id of 0 means no drop is pending, so at most one drop exists at a time. A
            // NextAvailableAt of 0 means no timer has been set yet, so the first drop appears on
            // the first step after the flag is set.
            if (Player.IsFlagSet(1) &&
                Engine.Player.MapDropCurrentId == 0)
            {
                if (timestamp >= Engine.Player.MapDropNextAvailableAt ||
                    Engine.Player.MapDropNextAvailableAt == 0)
                {
                    // Skips picking entirely when the drop table is empty, leaving the slot at 0.
                    if (MapDrops.Count > 0)
                    {
                        Engine.Player.MapDropCurrentId = PickRandomDrop();
                    }
                }
            }
        }

        int PickRandomDrop()
        {
            MapDropItemRow drop = m_random.PickRandomRow(Player.Level, MapDrops);
            // Saving the seed right after the draw keeps the stored player state in step with the
            // generator.
            Player.MapDropSeed = m_random.GetSeed();
            return drop.Id;
        }

        /// <summary>
        /// Sets the drop only if the id exists in the table. An unknown id leaves the current drop
        /// unchanged, and neither the timer nor the operation log is touched.
        /// </summary>
        public void CreateMapDrop(int id)
        {
            foreach (var drop in MapDrops)
            {
                if (drop.Id == id)
                {
                    Engine.Player.MapDropCurrentId = id;
                }
            }
        }

        public MapDropItemRow GetCurrentDropData()
        {
            if (Engine.Player.MapDropCurrentId > 0)
            {
                return GetItem(Engine.Player.MapDropCurrentId);
            }

            return null;
        }

        public string GetCurrentValueString()
        {
            var value = GetCurrentValue();
            // GetCurrentDropData returns null when no drop is pending, so this must only be called
            // while a drop exists.
            if (GetCurrentDropData().SecondsOfCash > 0)
            {
                return Format.Money(value);
            }
            else
            {
                return value.LongValue().ToString();
            }
        }

        public BigInt GetCurrentValue()
        {
            var drop = GetCurrentDropData();
            // The cash value is the player's Earnings scaled by SecondsOfCash over 60. For
            // example, Earnings 600 and SecondsOfCash 30 gives 600 × 30 = 18000, and 18000 ÷ 60 =
            // 300. Spins are used only when SecondsOfCash is 0.
            if (drop.SecondsOfCash > 0)
            {
                var val = new BigInt(Engine.Economy.Player.Earnings);
                val.Mult(drop.SecondsOfCash);
                val.Div(60);
                return val;
            }
            else if (drop.Spins > 0)
            {
                return new BigInt(drop.Spins);
            }

            return new BigInt(0);
        }

        public MapDropItemRow GetItem(int id)
        {
            foreach (var drop in MapDrops)
            {
                if (drop.Id == id)
                {
                    return drop;
                }
            }

            return null;
        }

        void SetNextDropTimer()
        {
            // Draws a cooldown between the configured minimum and maximum intervals from the same
            // seeded generator, stores the seed, and counts the cooldown from Engine.Timestamp,
            // which is the time of the last StepTime.
            int nextInSeconds = m_random.Range(
                                 Engine.Configuration.GameConfiguration.MapDropMinInterval,
                                 Engine.Configuration.GameConfiguration.MapDropMaxInterval);

            Engine.Player.MapDropSeed = m_random.GetSeed();
            Engine.Player.MapDropNextAvailableAt = Engine.Timestamp + nextInSeconds;
        }

        public bool CollectDrop()
        {
            if (Engine.Player.MapDropCurrentId > 0)
            {
                Analytics.Session.MapDropsPicked++;
                var reward = GetCurrentValue();
                var drop = GetItem(Engine.Player.MapDropCurrentId);
                if (drop.SecondsOfCash > 0)
                {
                    Analytics.Session.CashGainedOther.Add(reward);
                    Engine.Economy.AddCash(reward);
                }
                if (drop.Spins > 0)
                {
                    Engine.Spinner.AddSpins((int)reward.LongValue(), true);
                }

                // The id is cleared before the timer is set, so StepTo will not spawn another drop
                // until MapDropNextAvailableAt is reached.
                Engine.Player.MapDropCurrentId = 0;
                SetNextDropTimer();

                // Recorded with no parameters. OperationPlayback replays it by calling
                // CollectDrop, which returns false if no drop is pending at that point in the
                // replay.
                Engine.AddOperation(Operation.OperationType.CollectMapDrop);
                return true;
            }
            return false;
        }
    }
}
