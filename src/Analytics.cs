/*
 * Collects game analytics events and sends them through an Rcs.Analytics logger built from the
 * client's HatchSession. Events are built one at a time: Event starts one with a fresh parameter
 * dictionary, the AddParameter, AddCashParameter and AddPlayerState calls fill it, and Write adds
 * session time and session count, sends it and resets the builder. Initialization progress events
 * that arrive before Initialize are queued and replayed once the logger exists. SessionStart
 * snapshots player values and leaderboard ranks, and SessionEnd reports them beside the current
 * values. Nothing is sent when NoNetwork is set, and debug builds also keep a text copy of each
 * event in EventList.
 */
using System;
using System.Collections.Generic;
using Rcs;
using UnityEngine;
using SYRIVO.GameShared;

public class Analytics : SingletonBehaviour<Analytics>, IAnalyticsEventHandler
{
	/// <summary>
	/// Reset in OnEnable and again in SessionStart, so SessionTime counts from the later of the
	/// two. It uses scaled Time.time, while the session_time parameter uses real time measured from
	/// GameProgress's own start value.
	/// </summary>
	public float SessionStartTime;
	public SessionData Session { get; private set; }
	public float SessionTime { get { return Time.time - SessionStartTime; } }
	/// <summary>
	/// Two decimals, e.g. 12.3 seconds gives "12.30".
	/// </summary>
	public string SessionTimeString { get { return SessionTime.ToString("F2"); } }
	public PlayerData SessionStartData { get { return m_playerSessionStart; } }
	public bool Enabled{ get{return true;}}

	// Debugging Analytics
	[HideInInspector] public List<string> EventList;

	// Session start data
	private PlayerData m_playerSessionStart;

	/// <summary>
	/// Null until Initialize. Steal returns early and InitializationProgress queues while it is
	/// null, but Log and the private Write call it directly, so they need Initialize to have run.
	/// </summary>
	private Rcs.Analytics m_analytics;

	/// <summary>
	/// Creates the queue and collections here so InitializationStepStart and InitializationStepEnd
	/// can be called before Initialize, and gives Session an empty SessionData so it is never null
	/// before SessionStart.
	/// </summary>
	public void OnEnable ()
	{
		m_pendingInitializationProgressEvents = new List<InitializationProgressEvent> ();
		EventList = new List<string> ();
		Session = new SessionData ();
		SessionStartTime = Time.time;
	}

	public void Initialize ()
	{
		// Once the logger exists, InitializationProgress writes directly instead of queueing, so
		// replaying the queue in arrival order does not add to the list being iterated, and it can
		// be cleared afterwards.
		m_analytics = new Rcs.Analytics (GameClient.Instance.HatchSession);
		foreach (InitializationProgressEvent e in m_pendingInitializationProgressEvents) {
			InitializationProgress (e);
		}
		m_pendingInitializationProgressEvents.Clear ();

		// Session start.
		GameProgress.Instance.AddInitializationCompleteListener (() => {
			SessionStart();
		});
	}
	/// <summary>
	/// The event being built between Event and Write; all the fluent methods share this single
	/// slot.
	/// </summary>
	string m_stepId;
	Dictionary<string, string> m_parameters;

	List<InitializationProgressEvent> m_pendingInitializationProgressEvents;
	public void SessionStart ()
	{
		Logging.Log ("Analytics:SessionStart() called");
		SessionStartTime = Time.time;
		// A fresh SessionData zeroes the per-session counters that SessionEnd reports.
		Session = new SessionData ();
		m_upgradeCount = Economy.Model.CountAvailableUpgrades ();

		m_playerSessionStart = new PlayerData ();
		// Copies into a separate PlayerData so later changes to the live player do not alter the
		// start values.
		CopySessionStartPlayerValues (Economy.Model.Player, m_playerSessionStart);
        
		// When leaderboards are not initialized, every start rank is -1, and SessionEnd reports
		// that value as is.
		if (LeaderboardData.Instance.IsInitialized()) {                                                                                            
		    Session.GlobalLeaderboardStartRank = LeaderboardData.Instance.m_globalNeighborLeaderboard.GetOwnRanking();                              
		    Session.LocalLeaderboardStartRank = LeaderboardData.Instance.m_countryNeighborLeaderboard.GetOwnRanking();                              
		    Session.FriendsLeaderboardStartRank = LeaderboardData.Instance.GetFriendsLeaderboard().GetOwnRanking();                              
		} else {
			Session.GlobalLeaderboardStartRank = -1;
			Session.LocalLeaderboardStartRank = -1;
			Session.FriendsLeaderboardStartRank = -1;
		}
	}

	/// <summary>
	/// Reads SessionStartData, so SessionStart must have run first. Each resource is reported as
	/// its start snapshot, its current value and the per-session counters, then sent as a single
	/// event.
	/// </summary>
	public void SessionEnd ()
	{
		this.Event (AnalyticsEventType.SESSION_END);
		// Cash values are split into two keys each, e.g. cash_spent becomes cash_spent_e and
		// cash_spent_m.
		this.AddCashParameter ("cash_balance_session_start", SessionStartData.Cash);
		this.AddCashParameter ("cash_balance_session_end", Economy.Model.Player.Cash);
		this.AddCashParameter ("cash_spent", Session.CashSpent);
		this.AddCashParameter ("cash_gained_passive", Session.CashGainedPassive);
		this.AddCashParameter ("cash_gained_spin", Session.CashGainedSpin);
		this.AddCashParameter ("cash_gained_other", Session.CashGainedOther);
		this.AddParameter ("hc_balance_session_start", SessionStartData.HardCurrency);
		this.AddParameter ("hc_balance_session_end", Economy.Model.Player.HardCurrency);
		this.AddParameter ("hc_spent_free", Session.HardCurrencySpentOther);
		this.AddParameter ("hc_spent_purchased", Session.HardCurrencySpentPurchased);
		this.AddParameter ("hc_gain_purchased", Session.HardCurrencyGainedPurchased);
		this.AddParameter ("hc_gain_free", Session.HardCurrencyGainedOther);
		this.AddParameter ("customers_session_start", SessionStartData.Customers);
		this.AddParameter ("customers_session_end", Economy.Model.Player.Customers);
		this.AddParameter ("customers_spent", Session.CustomersSpent);
		this.AddParameter ("customers_stolen", Session.CustomersStolen);
		this.AddParameter ("customers_gained_spin", Session.CustomersGainedSpin);
		this.AddParameter ("customers_gained_steal", Session.CustomersGainedSteal);
		this.AddParameter ("customers_gained_other", Session.CustomersGainedOther);
		this.AddParameter ("spins_session_start", SessionStartData.Spins);
		this.AddParameter ("spins_session_end", Economy.Model.Player.Spins);
		this.AddParameter ("spins_spent", Session.SpinsSpent);
		this.AddParameter ("doubler_hc", Session.DoublerActivatedWithHardCurrency);
		this.AddParameter ("doubler_cash", Session.DoublerActivatedWithSoftCurrency);
		this.AddParameter("purchases", Session.BusinessPurchases);
		this.AddParameter("purchases_available", Economy.Model.CountBusinessPurchasesAvailable());
		this.AddParameter("upgrades", Session.BusinessUpgrades);
		this.AddParameter("upgrades_available", Economy.Model.CountBusinessUpgradesAvailable());
		this.AddParameter("levelups", Session.BusinessLevelUps);
		this.AddParameter("levelups_available", Economy.Model.CountBusinessLevelUpsAvailable());
		this.AddParameter("markets_unlocked_session_start", SessionStartData.Markets.Count);
		this.AddParameter("markets_unlocked_session_end", Economy.Model.Player.Markets.Count);
		this.AddParameter("player_level_session_start", SessionStartData.Level);
		this.AddParameter("player_level_session_end", Economy.Model.Player.Level);
		this.AddParameter("mapdrops_picked", Session.MapDropsPicked);
		this.AddParameter("small_tasks_completed", Session.SmallTasksCompleted);
		this.AddParameter("big_tasks_completed", Session.BigTasksCompleted);
		this.AddParameter("global_rank_session_start", Session.GlobalLeaderboardStartRank);
		this.AddParameter("local_rank_session_start", Session.LocalLeaderboardStartRank);
		this.AddParameter("friends_rank_session_start", Session.FriendsLeaderboardStartRank);
		
		// End ranks are read only when the global neighbor leaderboard exists, which is a
		// different test from the IsInitialized check at session start. Otherwise each end rank is
		// -1.
		if (LeaderboardData.Instance.m_globalNeighborLeaderboard != null) {
		this.AddParameter("global_rank_session_end", LeaderboardData.Instance.m_globalNeighborLeaderboard.GetOwnRanking());
		this.AddParameter("local_rank_session_end", LeaderboardData.Instance.m_countryNeighborLeaderboard.GetOwnRanking());
		this.AddParameter("friends_rank_session_end", LeaderboardData.Instance.GetFriendsLeaderboard().GetOwnRanking());
		}
		else {
			this.AddParameter("global_rank_session_end", -1);
			this.AddParameter("local_rank_session_end", -1);
			this.AddParameter("friends_rank_session_end", -1);
		}
		this.Write ();
	}

	/// <summary>
	/// Copies the scalar values and rebuilds Markets from new AreaData objects that hold only Code
	/// and PurchaseOrder, so the start list does not share entries with the player's list.
	/// </summary>
	private void CopySessionStartPlayerValues (PlayerData player, PlayerData start)
	{
		start.Cash = player.Cash;
		start.HardCurrencyFree = player.HardCurrencyFree;
		start.HardCurrencyPaid = player.HardCurrencyPaid;
		start.Customers = player.Customers;
		start.Spins = player.Spins;
		start.Markets = new List<AreaData> ();
		foreach (AreaData area in player.Markets) {
			AreaData copy = new AreaData (area.Code, area.PurchaseOrder);
			start.Markets.Add (copy);
		}
		start.Level = player.Level;
	}

	private void OnDestroy ()
	{
		// Disposes once and nulls the field, so a later Dispose call or destroy does nothing.
		if(!(m_analytics == null))
		{
			m_analytics.Dispose();
			m_analytics = null;
		}
	}

	public void Dispose ()
	{
		if(!(m_analytics == null))
		{
			m_analytics.Dispose();
			m_analytics = null;
		}
	}

	public void Log (string ev)
	{
		m_analytics.Log (ev);
	}

	/// <summary>
	/// With NoNetwork set, the event is dropped entirely, including its debug log entry.
	/// </summary>
	private void Write (string eventId, Dictionary<string, string> parameters)
	{
		if (!EnvironmentSettings.Instance.NoNetwork) {
			AddToAnalyticsDebugLog (eventId, parameters);
			m_analytics.Log (eventId, parameters);
		}
	}

	/// <summary>
	/// Before Initialize the call is silently lost, not queued. It goes through the private Write,
	/// so no session_time or session parameters are added. Booleans appear as "True" or "False".
	/// </summary>
	public void Steal (bool stealer, string player, string target, long amount, bool shield, long originalAmount, long stealTimestamp, long lastActiveTimestamp, bool isValid)
	{
		if (m_analytics == null) {
			return;
		}
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters ["stealer"] = stealer.ToString();
		parameters ["player"] = player;
		parameters ["target"] = target;
		parameters ["amount"] = amount.ToString();
		parameters ["originalAmount"] = originalAmount.ToString();
		parameters ["stealTimestamp"] = stealTimestamp.ToString();
		parameters ["lastActiveTimestamp"] = lastActiveTimestamp.ToString();
		parameters ["shield"] = shield.ToString();
		parameters ["valid"] = isValid.ToString();
		Write ("steal", parameters);
	}

	/// <summary>
	/// Builds text like "steal: amount:5,shield:False," with a trailing comma, only in debug
	/// builds.
	/// </summary>
	private void AddToAnalyticsDebugLog (string prefix, Dictionary<string, string> parameters)
	{
		if (Debug.isDebugBuild) {
			string log = prefix + ": ";
			foreach (KeyValuePair<string, string> kvp in parameters) {
				log = log + kvp.Key + ":" + kvp.Value + ",";
			}
			EventList.Add (log);
		}
	}


	/// <summary>
	/// A non-empty m_stepId means the previous event never reached Write. The error is logged, and
	/// that event's parameters are discarded and replaced. Returns this so calls can be chained.
	/// </summary>
	public IAnalyticsEventHandler Event (AnalyticsEventType eventType)
	{
		if (!string.IsNullOrEmpty (m_stepId)) {
			Debug.LogError ("Analytics log event has not been written out properly: " + m_stepId);
		}
		m_stepId = eventType.ToString ();
		m_parameters = new Dictionary<string, string> ();
		return this;
	}

	/// <summary>
	/// A null key or value logs an error and is skipped. A repeated key overwrites the earlier
	/// value.
	/// </summary>
	public IAnalyticsEventHandler AddParameter (string key, string value)
	{
		if ((key == null) || (value == null)) {
			Debug.LogError ("Analytics log invalid values key:" + key + ", value:" + value);
		} else {
			m_parameters [key] = value;
		}

		return this;
	}

	/// <summary>
	/// Int values widen to long and are stored through their decimal ToString.
	/// </summary>
	public IAnalyticsEventHandler AddParameter (string key, long value)
	{
		return AddParameter (key, value.ToString ());
	}

	/// <summary>
	/// Stores the value's E and M under key plus "_e" and key plus "_m".
	/// </summary>
	public IAnalyticsEventHandler AddCashParameter (string key, BigInt value)
	{
		if (key == null) {
			Debug.LogError ("Analytics log invalid values key:" + key + ", value:" + value);
		} else {
			m_parameters [key + "_e"] = value.E.ToString ();
			m_parameters [key + "_m"] = value.M.ToString ();
		}
		return this;
	}

	/// <summary>
	/// Writes fixed keys from the live player, overwriting any earlier parameter with the same
	/// name.
	/// </summary>
	public IAnalyticsEventHandler AddPlayerState ()
	{
		PlayerData player = Economy.Model.Player;
		m_parameters ["level"] = player.Level.ToString ();
		m_parameters ["spins"] = player.Spins.ToString ();
		m_parameters ["cash_e"] = player.Cash.E.ToString ();
		m_parameters ["cash_m"] = player.Cash.M.ToString ();
		m_parameters ["earnings_e"] = player.Earnings.E.ToString ();
		m_parameters ["earnings_m"] = player.Earnings.M.ToString ();
		m_parameters ["hc_total"] = player.HardCurrency.ToString ();
		return this;
	}

	/// <summary>
	/// Resetting m_stepId to empty is what lets the next Event call start without logging an error.
	/// </summary>
	public void Write ()
	{
		AddMandatoryParameters (m_parameters);
		Write (m_stepId, m_parameters);

		m_parameters.Clear ();
		m_stepId = string.Empty;
	}

	private void AddMandatoryParameters (Dictionary<string, string> parameters)
	{
		// Microseconds as a whole number, e.g. 2.5 seconds gives "2500000".
		parameters["session_time"] = ((Time.realtimeSinceStartup - GameProgress.Instance.SessionStartTime) * 1e6f).ToString ("F0");
		// Falls back to "1" when Economy.Engine is null.
		parameters["session"] = Economy.Engine != null ? Economy.Model.Player.Sessions.ToString () : "1";
	}

	private void AddPlayerStateParameters (Dictionary<string, string> parameters)
	{
	}

	public void InitializationStepStart (string id)
	{
		InitializationProgress (new InitializationProgressEvent (id, SessionTime));
	}
	
	public void InitializationStepEnd (string id, float elapsed)
	{
		InitializationProgress (new InitializationProgressEvent (id, SessionTime, elapsed));
	}

	/// <summary>
	/// Read when an event is written, so queued initialization events carry the value at replay
	/// time, not the value when they were queued.
	/// </summary>
	public bool m_firstTimeLaunch;
	/// <summary>
	/// Written as an EXPERIENCE_GAME_SPLASH_SEQUENCE event through the private Write, without
	/// mandatory parameters. Here session_time is the event's own SessionTime-based start, e.g.
	/// 0.75 seconds gives "750000". Elapsed is added only for end events.
	/// </summary>
	public void InitializationProgress (InitializationProgressEvent e)
	{
		if (m_analytics != null) {
			Dictionary<string, string> args = new Dictionary<string, string> ();
			args ["session_time"] = (e.StartTime * 1e6f).ToString ("F0");
			args ["step_id"] = e.Id;
			args ["first_launch"] = m_firstTimeLaunch ? "true" : "false";
			if (e.Ended) {
				args ["start"] = "false";
				args ["elapsed"] = (e.ElapsedTime * 1e6f).ToString ("F0");
			} else {
				args ["start"] = "true";
			}
			Write (AnalyticsEventType.EXPERIENCE_GAME_SPLASH_SEQUENCE.ToString (), args);
		} else {
			m_pendingInitializationProgressEvents.Add (e);
		}
	}
	
	private int m_upgradeCount;
}
