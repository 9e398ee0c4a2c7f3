/*
 * Forwards each engine event to every registered listener, so the Engine can hold a single IEvents
 * and still notify several subscribers. The Engine constructor registers the handler it is given
 * as the first listener, and more can be added or removed later. Each On method passes its
 * arguments unchanged to the listeners in registration order.
 */
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Class that is used to distribute events from the engine to all subscribed listeners.
    /// Just used internally in the client
    /// </summary>
    public class EventsDistributor : IEvents
    {
        /// <summary>
        /// Registration order is call order, and a listener added twice is called twice for each
        /// event.
        /// </summary>
        private List<IEvents> m_listeners;

        public EventsDistributor()
        {
            m_listeners = new List<IEvents>();
        }

        public void AddListener(IEvents listener)
        {
            m_listeners.Add(listener);
        }

        public void RemoveListener(IEvents listener)
        {
            // List.Remove drops only the first matching entry, so a listener that was added twice
            // stays subscribed once.
            m_listeners.Remove(listener);
        }

        #region IEvents
        public void OnPurchaseBusiness(BusinessData business)
        {
            // A listener must not add or remove listeners from inside a callback, because a
            // foreach over a List throws InvalidOperationException if the list changes during
            // enumeration.
            foreach (var l in m_listeners)
                l.OnPurchaseBusiness(business);
        }

        public void OnUpgradeBusiness(BusinessData business)
        {
            foreach (var l in m_listeners)
                l.OnUpgradeBusiness(business);
        }

        public void OnPurchaseMarket(AreaData area)
        {
            foreach (var l in m_listeners)
                l.OnPurchaseMarket(area);
        }

        public void OnEconomyUpdate()
        {
            foreach (var l in m_listeners)
                l.OnEconomyUpdate();
        }

        public void OnSpinsUpdate()
        {
            foreach (var l in m_listeners)
                l.OnSpinsUpdate();
        }

        public void OnSpin(int resultSector, int cheatSector)
        {
            foreach (var l in m_listeners)
                l.OnSpin(resultSector, cheatSector);
        }

        public void OnStealRequest()
        {
            foreach (var l in m_listeners)
                l.OnStealRequest();
        }

        public void OnStealResult(int target)
        {
            foreach (var l in m_listeners)
                l.OnStealResult(target);
        }

        public void OnProduction(ProductionData production)
        {
            foreach (var l in m_listeners)
                l.OnProduction(production);
        }

        public void OnIndustryPerkUpdated(PerkData industryPerk)
        {
            foreach (var l in m_listeners)
                l.OnIndustryPerkUpdated(industryPerk);
        }

        public void OnRecalculateEarnings(BusinessData bd)
        {
            foreach (var l in m_listeners)
                l.OnRecalculateEarnings(bd);
        }

        public void OnPlayerLevelUp(PlayerLevelConfigurationRow levelUpData)
        {
            foreach (var l in m_listeners)
                l.OnPlayerLevelUp(levelUpData);
        }
        #endregion
    }
}
