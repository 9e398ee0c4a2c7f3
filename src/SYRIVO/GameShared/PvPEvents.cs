using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// The PvP events and the player's score in the running one. Once the group of the running
    /// event is set, the engine's events add to the score by the event's type, and the next step
    /// hands the changed score to IServerDataHandler.SavePvPGroupData.
    /// </summary>
    public class PvPEvents : ModelBase, IEvents
    {
        private List<PvPEvent> m_events;
        private Dictionary<int, PvPGroup> m_groups;

        // The group of the running event and the player's score in it.
        private PvPGroup m_group;
        private PvPGroupData m_data;
        private bool m_dirty;

        private BigInt m_lastEarnings;
        private bool m_tracking;

        public PvPEvents(Engine engine) : base(engine)
        {
            m_events = new List<PvPEvent>();
            m_groups = new Dictionary<int, PvPGroup>();
            m_lastEarnings = new BigInt(Player.Earnings);
            StartTracking();
        }

        public PvPEventRewardConfiguration RewardConfiguration { get; set; }

        /// <summary>
        /// The list is kept, not copied, so events added to it later are seen.
        /// </summary>
        public void SetEvents(List<PvPEvent> events)
        {
            m_events = events ?? new List<PvPEvent>();
        }

        private PvPEvent GetEvent(int id)
        {
            foreach (PvPEvent e in m_events)
            {
                if (e.id == id)
                {
                    return e;
                }
            }
            return null;
        }

        private bool IsRunning(PvPEvent e)
        {
            return e.start <= Engine.EpochSeconds && Engine.EpochSeconds < e.end;
        }

        public bool IsEventRunning(int id)
        {
            PvPEvent e = GetEvent(id);
            return e != null && IsRunning(e);
        }

        public PvPEvent GetCurrentEvent()
        {
            foreach (PvPEvent e in m_events)
            {
                if (IsRunning(e))
                {
                    return e;
                }
            }
            return null;
        }

        public PvPEvent GetLatestEndedEvent()
        {
            PvPEvent latest = null;
            foreach (PvPEvent e in m_events)
            {
                if (e.end <= Engine.EpochSeconds && (latest == null || e.end > latest.end))
                {
                    latest = e;
                }
            }
            return latest;
        }

        /// <summary>
        /// Keeps a group sent by the server. The group of the running event starts the score from
        /// the player's entry in it.
        /// </summary>
        public void SetGroup(PvPGroup group)
        {
            m_groups[group.eventId] = group;

            PvPEvent current = GetCurrentEvent();
            if (current == null || current.id != group.eventId)
            {
                return;
            }

            m_group = group;
            m_data = null;
            m_dirty = false;
            PvPPlayer own = FindPlayer(group);
            if (own != null && !string.IsNullOrEmpty(own.data))
            {
                m_data = JsonUtil.Decode<PvPGroupData>(own.data);
            }
            if (m_data == null)
            {
                m_data = new PvPGroupData();
            }

            StartTracking();
        }

        /// <summary>
        /// The player's place in the event's group, 1 the best: a higher value, or the same value
        /// reached earlier, goes first. 0 when the player's group is not known.
        /// </summary>
        public int GetRank(int eventId)
        {
            PvPGroup group;
            PvPPlayer own = m_groups.TryGetValue(eventId, out group) ? FindPlayer(group) : null;
            if (own == null)
            {
                return 0;
            }

            PvPGroupData mine = Decode(own);
            int rank = 1;
            foreach (PvPPlayer p in group.players)
            {
                PvPGroupData d = Decode(p);
                if (p != own && (d.Value > mine.Value || (d.Value == mine.Value && d.Timestamp < mine.Timestamp)))
                {
                    rank++;
                }
            }
            return rank;
        }

        /// <summary>
        /// The reward of the player's rank in the event, or null when the rank earns none or it
        /// was claimed already.
        /// </summary>
        public PvPEventRewardRow GetUnclaimedReward(int eventId)
        {
            PvPGroup group;
            PvPPlayer own = m_groups.TryGetValue(eventId, out group) ? FindPlayer(group) : null;
            if (own == null || Decode(own).RewardClaimed)
            {
                return null;
            }

            int rank = GetRank(eventId);
            foreach (PvPEventRewardRow row in RewardConfiguration.Rewards)
            {
                if (row.Rank == rank)
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the unclaimed reward of an ended event and saves in the group that it was
        /// claimed. Answers the reward given, or null.
        /// </summary>
        public PvPEventRewardRow ClaimReward(int eventId)
        {
            PvPEventRewardRow reward = GetUnclaimedReward(eventId);
            if (reward == null)
            {
                return null;
            }

            Economy.AddInnovationTokens(reward.InnovationTokens);
            Economy.AddCustomers(reward.Customers);
            Economy.AddHardCurrencyFree(reward.HardCurrency, "pvp_event");

            PvPGroup group = m_groups[eventId];
            PvPPlayer own = FindPlayer(group);
            PvPGroupData data = Decode(own);
            data.RewardClaimed = true;
            own.SetData(data);
            Engine.ServerData.SavePvPGroupData(group.groupId, data);
            return reward;
        }

        private static PvPGroupData Decode(PvPPlayer player)
        {
            return string.IsNullOrEmpty(player.data) ? new PvPGroupData() : JsonUtil.Decode<PvPGroupData>(player.data);
        }

        private PvPPlayer FindPlayer(PvPGroup group)
        {
            if (group.players != null)
            {
                foreach (PvPPlayer p in group.players)
                {
                    if (p.playerId == Player.UID)
                    {
                        return p;
                    }
                }
            }
            return null;
        }

        private void StartTracking()
        {
            if (!m_tracking)
            {
                Engine.Distributor.AddListener(this);
                m_tracking = true;
            }
            m_lastEarnings = new BigInt(Player.Earnings);
        }

        /// <summary>
        /// Stops counting and forgets the groups, before the engine changes player.
        /// </summary>
        public void StopTracking()
        {
            if (m_tracking)
            {
                Engine.Distributor.RemoveListener(this);
                m_tracking = false;
            }
            m_groups.Clear();
            m_group = null;
            m_data = null;
            m_dirty = false;
        }

        public override void StepTo(long timestamp)
        {
            if (m_dirty)
            {
                m_dirty = false;
                PvPPlayer own = FindPlayer(m_group);
                if (own != null)
                {
                    own.SetData(m_data);
                }
                Engine.ServerData.SavePvPGroupData(m_group.groupId, m_data);
            }
        }

        private void AddValue(PvPEventType type, long amount)
        {
            if (m_group == null || amount <= 0)
            {
                return;
            }

            PvPEvent e = GetEvent(m_group.eventId);
            if (e != null && e.type == type && IsRunning(e))
            {
                m_data.Value += amount;
                m_data.Timestamp = Engine.EpochSeconds;
                m_dirty = true;
            }
        }

        // Earning rate is counted per hour, in cents.
        private void TrackEarnings()
        {
            if (Player.Earnings > m_lastEarnings)
            {
                AddValue(PvPEventType.EarningRateIncreased, ((Player.Earnings - m_lastEarnings) * 60L).LongValue());
            }
            m_lastEarnings = new BigInt(Player.Earnings);
        }

        #region IEvents
        public void OnPurchaseBusiness(BusinessData business)
        {
            AddValue(PvPEventType.BusinessUpgradesDone, 1);
        }

        public void OnUpgradeBusiness(BusinessData business)
        {
            AddValue(PvPEventType.BusinessUpgradesDone, 1);
        }

        public void OnStealResult(int target)
        {
            // Raised before StealModel clears the targets.
            StealTarget t = Player.StealTargets[target];
            AddValue(PvPEventType.CustomersStolen, t.Shield ? 0 : t.Customers);
        }

        public void OnEconomyUpdate()
        {
            TrackEarnings();
        }

        public void OnIndustryPerkUpdated(PerkData industryPerk)
        {
            TrackEarnings();
        }

        public void OnPurchaseMarket(AreaData area) {}
        public void OnSpinsUpdate() {}
        public void OnSpin(int resultSector, int cheatSector) {}
        public void OnStealRequest() {}
        public void OnProduction(ProductionData production) {}
        public void OnRecalculateEarnings(BusinessData bd) {}
        public void OnPlayerLevelUp(PlayerLevelConfigurationRow levelUpData) {}
        #endregion
    }
}
