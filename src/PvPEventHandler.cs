/*
 * Enrols the player in the server's current PvP event and keeps the event group data in
 * Economy.PvPEvents up to date. Initialize runs once game progress is loaded. It fetches or joins
 * the group for the running event, and it fetches the group of the latest ended event, showing
 * that event's reward popup if the reward is unclaimed. Membership is recorded in the player's
 * PvPEventsHistory, which GetGroupId searches, so a joined event is not joined again. Update keeps
 * retrying the join for a running event, and the Refresh methods let screens reload groups and the
 * event list on demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SYRIVO.GameShared;

public class PvPEventHandler : SingletonBehaviour<PvPEventHandler>
{
    /// <summary>
    /// Minimum number of seconds between server reloads of the event list in RefreshAllEvents.
    /// </summary>
    public long AllEventsRefreshFromServerCooldown;

    private bool m_initializationDone;
    /// <summary>
    /// Counts finished startup callbacks; PvPEventDataLoaded is signalled once the count reaches
    /// INITIALIZATION_STEPS.
    /// </summary>
    private int m_initializationStepsComplete;
    private const int INITIALIZATION_STEPS = 2;

    /// <summary>
    /// True while a join request is pending, so Update and Initialize send at most one join at a
    /// time.
    /// </summary>
    private bool m_requestSent;

    /// <summary>
    /// Ids of groups whose data was fetched after their event ended. The list may hold the same id
    /// more than once, which HasGroupFinalData tolerates.
    /// </summary>
    private List<long> m_groupsWithFinalData = new List<long>();

    /// <summary>
    /// Set when a join succeeds and cleared when the event-started popup is shown.
    /// </summary>
    private bool m_showNewEventPopup;

    // Polling/refreshing immediately has been restricted so multiple requests don't get sent before the server can respond.
    // The timestamp for it is stored here so the restriction is the same over all GUI scenes that have the button.
    private long m_allEventsRefreshTimestamp;

    void OnEnable()
    {
        GameProgress.Instance.AddInitializationCompleteListener(Initialize);
    }

    public bool IsInitializationDone()
    {
        return m_initializationDone;
    }

    public void Update()
    {
        // Does nothing before Initialize has sent its requests or while the player has no name.
        if (!IsInitializationDone() || GameProgress.Current == null || GameProgress.Current.Name == string.Empty)
        {
            return;
        }

        PvPEvent currentEvent = Economy.PvPEvents.GetCurrentEvent();
        // A join is sent on any frame where this holds, so after a failed join the next frame
        // tries again.
        if (currentEvent != null && !HasParticipatedInEvent(currentEvent.id) && !m_requestSent)
        {
            RequestPvPEventPost request = new RequestPvPEventPost(currentEvent.id);

            m_requestSent = true;

            GameClient.Instance.Submit<PvPEventJoinResponse>(gameObject, request,
                (error, response) => {
                if (error == GameRequestError.OK)
                {
                        Economy.PvPEvents.SetGroup(response.group);
                        // Recording the group in history makes HasParticipatedInEvent true, which
                        // stops further joins.
                        TakePartInEvent(currentEvent.id, response.group.groupId);

                        m_showNewEventPopup = true;
                        ShowNewEventPopupIfNeeded();

                        m_requestSent = false;
                    }
                    else
                    {
                        // No internet connection etc.
                        m_requestSent = false;
                    }
                }
            );
        }
    }

    /// <summary>
    /// The flag and counter are reset here, so calling it again restarts the step count. Requests
    /// go out without waiting, and m_initializationDone becomes true once they are sent, not once
    /// they are answered.
    /// </summary>
    public void Initialize()
    {
        m_initializationDone = false;
        m_initializationStepsComplete = 0;

        // GetGroupId iterates this list, so it must be non-null before any lookup below or in
        // Update.
        if (Economy.Model.Player.PvPEventsHistory == null)
        {
            Economy.Model.Player.PvPEventsHistory = new List<PvPEventHistoryData>();
        }

        PvPEvent currentEvent = Economy.PvPEvents.GetCurrentEvent();
        if (currentEvent != null)
        {
            // There is currently a running event.
            if (HasParticipatedInEvent(currentEvent.id))
            {
                // Player has already a group.
                long groupId = GetGroupId(currentEvent.id);
                RequestPvPGroupGet request = new RequestPvPGroupGet(groupId);

                GameClient.Instance.Submit<PvPGroup>(gameObject, request,
                    (error, response) =>
                    {
                        if (error == GameRequestError.OK)
                        {
                            Economy.PvPEvents.SetGroup(response);
                        }
                        else
                        {
                            // No internet connection or the backed kicked the player from the group for some reason.
                        }

                        // Counted on failure too, so a failed request still advances loading.
                        m_initializationStepsComplete++;
                        if (m_initializationStepsComplete >= INITIALIZATION_STEPS)
                        {
                            GameProgress.Instance.PvPEventDataLoaded();
                        }
                    }
                );
            }
            else
            {
                // Player has not participated in this iteration of this event type yet so make a new request and add player to a group.
                RequestPvPEventPost request = new RequestPvPEventPost(currentEvent.id);
                m_requestSent = true; // so that Update does not join too while the reply is pending

                GameClient.Instance.Submit<PvPEventJoinResponse>(gameObject, request,
                    (error, response) => {
                        if (error == GameRequestError.OK)
                        {
                            Economy.PvPEvents.SetGroup(response.group);
                            TakePartInEvent(currentEvent.id, response.group.groupId);

                            m_showNewEventPopup = true;
                            ShowNewEventPopupIfNeeded();
                        }
                        else
                        {
                            // No internet connection etc.
                        }
                        m_requestSent = false;

                        m_initializationStepsComplete++;
                        if (m_initializationStepsComplete >= INITIALIZATION_STEPS)
                        {
                            GameProgress.Instance.PvPEventDataLoaded();
                        }
                    }
                );
            }
        }

        PvPEvent pastEvent = Economy.PvPEvents.GetLatestEndedEvent();
        if (pastEvent != null)
        {
            // A -1 group id means the player was never in that event, so no request is made and no
            // step is counted.
            long pastEventGroupId = GetGroupId(pastEvent.id);
            if (pastEventGroupId != -1)
            {
                // Player has already taken part in this event.
                RequestPvPGroupGet request = new RequestPvPGroupGet(pastEventGroupId);

                GameClient.Instance.Submit<PvPGroup>(gameObject, request,
                    (error, response) =>
                    {
                        if (error == GameRequestError.OK)
                        {
                            Economy.PvPEvents.SetGroup(response);
                            SetGroupFinalData(response.groupId);
                            // The reward popup is shown only when an unclaimed reward exists for
                            // that event.
                            if (Economy.PvPEvents.GetUnclaimedReward(pastEvent.id) != null)
                            {
                                PopupFactory.Instance.ShowPvPRewardPopup(pastEvent);
                            }
                        }
                        else
                        {
                            // No internet connection etc.
                        }

                        m_initializationStepsComplete++;
                        if (m_initializationStepsComplete >= INITIALIZATION_STEPS)
                        {
                            GameProgress.Instance.PvPEventDataLoaded();
                        }
                    }
                );
            }
        }

        m_initializationDone = true;
    }

    /// <summary>
    /// onComplete runs only after a successful reload. It is not called on failure, or when the
    /// player has no group in the running event.
    /// </summary>
    public void RefreshCurrentGroup(Action onComplete)
    {
        PvPEvent currentEvent = Economy.PvPEvents.GetCurrentEvent();
        if (currentEvent != null && HasParticipatedInEvent(currentEvent.id))
        {
            // Player has already a group.
            long groupId = GetGroupId(currentEvent.id);
            RequestPvPGroupGet request = new RequestPvPGroupGet(groupId);

            GameClient.Instance.Submit<PvPGroup>(gameObject, request,
                (error, response) =>
                {
                    if (error == GameRequestError.OK)
                    {
                        Economy.PvPEvents.SetGroup(response);

                        onComplete();
                    }
                    else
                    {
                        // No internet connection or the backed kicked the player from the group for some reason.
                    }
                }
            );
        }
    }

    public void RefreshEndedGroup(Action onComplete)
    {
        PvPEvent pastEvent = Economy.PvPEvents.GetLatestEndedEvent();
        if (pastEvent != null && HasParticipatedInEvent(pastEvent.id))
        {
            // The participation check above guarantees this id is not -1.
            long pastEventGroupId = GetGroupId(pastEvent.id);
            {
                // Player has already taken part in this event.
                RequestPvPGroupGet request = new RequestPvPGroupGet(pastEventGroupId);

                GameClient.Instance.Submit<PvPGroup>(gameObject, request,
                    (error, response) =>
                    {
                        if (error == GameRequestError.OK)
                        {
                            Economy.PvPEvents.SetGroup(response);
                            // Marks the reloaded group as having its final data, which
                            // HasGroupFinalData then reports.
                            SetGroupFinalData(response.groupId);

                            onComplete();
                        }
                        else
                        {
                            // No internet connection etc.
                        }
                    }
                );
            }
        }
    }

    public void RefreshAllEvents()
    {
        // Throttles reloads. With a 30-second cooldown and a last send at 1000, a call at 1020 is
        // skipped and one at 1031 goes out. The stored time starts at 0, so the first call sends,
        // and it is updated before the reply, so a failed request still waits out the cooldown.
        if (Economy.Engine.EpochSeconds - m_allEventsRefreshTimestamp > AllEventsRefreshFromServerCooldown )
        {
            // No last refresh happened or it was over X seconds ago so send new request.

            m_allEventsRefreshTimestamp = Economy.Engine.EpochSeconds;

            RequestPvPEventGetAll request = new RequestPvPEventGetAll();

            GameClient.Instance.Submit<PvPEventList>(gameObject, request,
                (error, response) =>
                {
                    if (error == GameRequestError.OK)
                    {
                        Economy.PvPEvents.SetEvents(response.PVPEvents);
                    }
                    else
                    {
                        // No internet connection etc.
                    }
                }
            );
        }
    }

    /// <summary>
    /// Shows the event-started popup at most once per successful join.
    /// </summary>
    public void ShowNewEventPopupIfNeeded()
    {
        if (m_showNewEventPopup)
        {
            PopupFactory.Instance.ShowPvPEventStartedPopup();

            m_showNewEventPopup = false;
        }
    }

    // Event handler management.

    public long GetGroupId(int eventId)
    {
        // Linear search of the history for the first entry with this event id; -1 means there is
        // no entry.
        foreach (PvPEventHistoryData data in Economy.Model.Player.PvPEventsHistory)
        {
            if (data.EventId == eventId)
            {
                return data.GroupId;
            }
        }

        return -1;
    }

    public bool HasGroupFinalData(long groupId)
    {
        foreach (long id in m_groupsWithFinalData)
        {
            if (id == groupId)
            {
                return true;
            }
        }

        return false;
    }

    public void SetGroupFinalData(long groupId)
    {
        m_groupsWithFinalData.Add(groupId);
    }

    // Utility methods.

    public string GetDescriptionText(PvPEventType type)
    {
        switch (type)
        {
            case PvPEventType.EarningRateIncreased: return Localization.Get("Increase your earning rate!");
            case PvPEventType.BusinessUpgradesDone: return Localization.Get("Upgrade and buy as many businesses as you can!");
            case PvPEventType.CustomersStolen: return Localization.Get("Whoever steals the most customers from others wins!");
        }

        // Event types not listed above get an untranslated fallback string; the same holds for the
        // unit text below.
        return "Undefined description";
    }

    public string GetUnitDescriptionText(PvPEventType type)
    {
        switch (type)
        {
            case PvPEventType.EarningRateIncreased: return Localization.Get("Earn/h");
            case PvPEventType.BusinessUpgradesDone: return Localization.Get("Upgrades done");
            case PvPEventType.CustomersStolen: return Localization.Get("Customers stolen");
        }

        return "N/A";
    }

    // Private methods.

    private bool HasParticipatedInEvent(int eventId)
    {
        // Participation is just the presence of a history entry, detected through the -1 result of
        // GetGroupId.
        return GetGroupId(eventId) != -1;
    }

    private void TakePartInEvent(int eventId, long groupId)
    {
        // Appends without checking for an existing entry. Both callers reach it only after
        // HasParticipatedInEvent was false when the join was sent.
        PvPEventHistoryData data = new PvPEventHistoryData();
        data.EventId = eventId;
        data.GroupId = groupId;

        Economy.Model.Player.PvPEventsHistory.Add(data);
    }
}
