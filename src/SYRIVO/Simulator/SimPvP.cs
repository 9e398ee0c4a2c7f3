/*
 * Runs PvP events for the simulated players. It keeps one group per event that holds every
 * SimPlayer. StartEvent appends the event to the runner's shared configuration list and marks it
 * running. IsItTimeToClaimRewards polls the first player's engine and returns true once, when that
 * event has ended. Group data saved by an engine is routed to the matching member by player UID.
 */
namespace SYRIVO.Simulator
{
    using System.Collections.Generic;
    using SYRIVO.GameShared;
    using global::Simulator;

    public class SimPvP
    {
        private Runner m_runner;
        /// <summary>
        /// The next id to assign; starting at 1 makes CurrentEventId return 0 before any event
        /// exists.
        /// </summary>
        private int m_eventId;
        /// <summary>
        /// Zero means no event is running. It is cleared once the end is reported, so the claim
        /// signal fires only once per event.
        /// </summary>
        private int m_runningEventId;
        private Dictionary<long, PvPGroup> m_groups;

        public SimPvP(Runner runner)
        {
            m_eventId = 1;
            m_runner = runner;
            m_groups = new Dictionary<long, PvPGroup>();
        }

        public int LastEventId { get; private set; }

        public int CurrentEventId()
        {
            return m_eventId - 1;
        }


        public bool IsItTimeToClaimRewards()
        {
            if (m_runningEventId > 0)
            {
                if (!m_runner.SimPlayers[0].Engine.PvPEvents.IsEventRunning(m_runningEventId))
                {
                    m_runningEventId = 0;
                    return true;
                }
            }
            return false;
        }

        public void StartEvent(PvPEventType type, long start, long end)
        {
            var simEvent = new PvPEvent
            {
                start = start,
                end = end,
                groupSize = 1000,
                id = m_eventId,
                name = "PvP_" + m_eventId,
                type = type
            };

            // The group must exist before engines see the event, because they save group data
            // keyed by this id.
            CreatePlayerGroup(m_eventId);

            m_runner.Config.PvPEvents.Add(simEvent);
            m_runningEventId = m_eventId;
            LastEventId = m_eventId;
            m_eventId++;
        }

        private void CreatePlayerGroup(int eventId)
        {
            // The group id equals the event id, so SavePvPGroupData can look groups up by event
            // id.
            PvPGroup group = new PvPGroup { eventId = eventId, groupId = eventId, players = new List<PvPPlayer>() };

            foreach (SimPlayer simPlayer in m_runner.SimPlayers)
            {
                PvPPlayer player = new PvPPlayer { data = string.Empty, name = simPlayer.Player.Name, playerId = simPlayer.Player.UID };
                group.players.Add(player);
            }

            m_groups[eventId] = group;
        }

        public PvPGroup GetGroup(long eventId)
        {
            // An unknown id throws KeyNotFoundException from the dictionary indexer.
            return m_groups[eventId];
        }

        public bool SavePvPGroupData(long groupId, string uid, PvPGroupData data)
        {
            PvPGroup group = GetGroup(groupId);
            foreach (PvPPlayer player in group.players)
            {
                // Only the first member with a matching UID is updated. It returns false if the
                // UID is not in the group.
                if (player.playerId == uid)
                {
                    player.SetData(data);
                    return true;
                }
            }
            return false;
        }
    }
}
