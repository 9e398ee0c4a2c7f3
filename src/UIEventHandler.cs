/*
 * Holds back the top-bar refresh events while code has locked them. Every economy update raises
 * the refresh event of each unlocked category at once and marks locked categories as queued.
 * Update raises a queued event once that category's lock count drops to zero. Several updates
 * during one lock collapse into a single event. TaskCompletion only has a lock count, which
 * IsTaskCompletionLocked reports.
 */
using UnityEngine;
using UIEvent = BusinessEvent;

public class UIEventHandler : SingletonPersistentBehaviour<UIEventHandler>
{
	public enum LockType
	{
		Cash,
		Customers,
		HardCurrency,
		Shields,
		Level,
		TaskCompletion,
		Spins
	}

	/// <summary>
	/// Static events that UI elements subscribe to.
	/// </summary>
	public static UIEvent OnRefreshCash;

	public static UIEvent OnRefreshCustomers;

	public static UIEvent OnRefreshHardCurrency;

	public static UIEvent OnRefreshShields;

	public static UIEvent OnRefreshLevel;

	public static UIEvent OnRefreshSpins;

	/// <summary>
	/// Each category has a lock count and a queued flag; a count of zero or less counts as
	/// unlocked.
	/// </summary>
	private int m_refreshCashLocks;

	private bool m_refreshCashQueued;

	private int m_refreshCustomersLocks;

	private bool m_refreshCustomersQueued;

	private int m_refreshHardCurrencyLocks;

	private bool m_refreshHardCurrencyQueued;

	private int m_refreshShieldsLocks;

	private bool m_refreshShieldsQueued;

	private int m_refreshLevelLocks;

	private bool m_refreshLevelQueued;

	private int m_taskCompletionLocks;

	private bool m_taskCompletionQueued;

	private int m_refreshSpinsLocks;

	private bool m_refreshSpinsQueued;

	/// <summary>
	/// Locks nest: two Lock calls for a type need two Release calls before its event fires again.
	/// </summary>
	public void Lock(LockType type)
	{
		switch (type)
		{
			case LockType.Cash:
				m_refreshCashLocks++;
				break;
			case LockType.Customers:
				m_refreshCustomersLocks++;
				break;
			case LockType.HardCurrency:
				m_refreshHardCurrencyLocks++;
				break;
			case LockType.Shields:
				m_refreshShieldsLocks++;
				break;
			case LockType.Level:
				m_refreshLevelLocks++;
				break;
			case LockType.TaskCompletion:
				m_taskCompletionLocks++;
				break;
			case LockType.Spins:
				m_refreshSpinsLocks++;
				break;
		}
	}

	/// <summary>
	/// A count that goes below zero is logged but not restored, and it still counts as unlocked.
	/// </summary>
	public void Release(LockType type)
	{
		switch (type)
		{
			case LockType.Cash:
				m_refreshCashLocks--;
				if (m_refreshCashLocks < 0)
				{
					UnityEngine.Debug.LogError("Trying to release not locked UI event");
				}
				break;
			case LockType.Customers:
				m_refreshCustomersLocks--;
				if (m_refreshCustomersLocks < 0)
				{
					UnityEngine.Debug.LogError("Trying to release not locked UI event");
				}
				break;
			case LockType.HardCurrency:
				m_refreshHardCurrencyLocks--;
				if (m_refreshHardCurrencyLocks < 0)
				{
					UnityEngine.Debug.LogError("Trying to release not locked UI event");
				}
				break;
			case LockType.Shields:
				m_refreshShieldsLocks--;
				if (m_refreshShieldsLocks < 0)
				{
					UnityEngine.Debug.LogError("Trying to release not locked UI event");
				}
				break;
			case LockType.Level:
				m_refreshLevelLocks--;
				if (m_refreshLevelLocks < 0)
				{
					UnityEngine.Debug.LogError("Trying to release not locked UI event");
				}
				break;
			case LockType.TaskCompletion:
				m_taskCompletionLocks--;
				if (m_taskCompletionLocks < 0)
				{
					UnityEngine.Debug.LogError("Trying to release not locked UI event");
				}
				break;
			case LockType.Spins:
				m_refreshSpinsLocks--;
				if (m_refreshSpinsLocks < 0)
				{
					UnityEngine.Debug.LogError("Trying to release not locked UI event");
				}
				break;
		}
	}

	/// <summary>
	/// Locks all six refreshing categories, leaving out TaskCompletion. It must be paired with
	/// ReleaseTopBarRefresh, which releases the same six.
	/// </summary>
	public void LockTopBarRefresh()
	{
		UIEventHandler.Instance.Lock(LockType.Cash);
		UIEventHandler.Instance.Lock(LockType.Customers);
		UIEventHandler.Instance.Lock(LockType.HardCurrency);
		UIEventHandler.Instance.Lock(LockType.Shields);
		UIEventHandler.Instance.Lock(LockType.Level);
		UIEventHandler.Instance.Lock(LockType.Spins);
	}

	public void ReleaseTopBarRefresh()
	{
		UIEventHandler.Instance.Release(LockType.Cash);
		UIEventHandler.Instance.Release(LockType.Customers);
		UIEventHandler.Instance.Release(LockType.HardCurrency);
		UIEventHandler.Instance.Release(LockType.Shields);
		UIEventHandler.Instance.Release(LockType.Level);
		UIEventHandler.Instance.Release(LockType.Spins);
	}

	public bool IsTaskCompletionLocked()
	{
		return m_taskCompletionLocks > 0;
	}

	private void Awake()
	{
		// Each event is replaced with a new instance here, so handlers attached before this Awake
		// are dropped.
		OnRefreshCash = new UIEvent();
		OnRefreshCustomers = new UIEvent();
		OnRefreshHardCurrency = new UIEvent();
		OnRefreshShields = new UIEvent();
		OnRefreshLevel = new UIEvent();
		OnRefreshSpins = new UIEvent();
	}

	private void OnEnable()
	{
		// In test mode economy updates never reach the refresh events.
		if (!TestMode.IsActive())
		{
			GameProgress.OnEconomyUpdate += RefreshEconomy;
		}
	}

	private void Update()
	{
		// The flag is cleared before invoking, so each queued category fires once per release.
		if (m_refreshCashQueued && m_refreshCashLocks <= 0)
		{
			m_refreshCashQueued = false;
			OnRefreshCash.Invoke();
		}
		if (m_refreshCustomersQueued && m_refreshCustomersLocks <= 0)
		{
			m_refreshCustomersQueued = false;
			OnRefreshCustomers.Invoke();
		}
		if (m_refreshHardCurrencyQueued && m_refreshHardCurrencyLocks <= 0)
		{
			m_refreshHardCurrencyQueued = false;
			OnRefreshHardCurrency.Invoke();
		}
		if (m_refreshShieldsQueued && m_refreshShieldsLocks <= 0)
		{
			m_refreshShieldsQueued = false;
			OnRefreshShields.Invoke();
		}
		if (m_refreshLevelQueued && m_refreshLevelLocks <= 0)
		{
			m_refreshLevelQueued = false;
			OnRefreshLevel.Invoke();
		}
		if (m_refreshSpinsQueued && m_refreshSpinsLocks <= 0)
		{
			m_refreshSpinsQueued = false;
			OnRefreshSpins.Invoke();
		}
	}

	/// <summary>
	/// Called on each economy update: unlocked categories refresh immediately, and locked ones wait
	/// for Update.
	/// </summary>
	private void RefreshEconomy()
	{
		if (m_refreshCashLocks <= 0)
		{
			OnRefreshCash.Invoke();
		}
		else
		{
			m_refreshCashQueued = true;
		}
		if (m_refreshCustomersLocks <= 0)
		{
			OnRefreshCustomers.Invoke();
		}
		else
		{
			m_refreshCustomersQueued = true;
		}
		if (m_refreshHardCurrencyLocks <= 0)
		{
			OnRefreshHardCurrency.Invoke();
		}
		else
		{
			m_refreshHardCurrencyQueued = true;
		}
		if (m_refreshShieldsLocks <= 0)
		{
			OnRefreshShields.Invoke();
		}
		else
		{
			m_refreshShieldsQueued = true;
		}
		if (m_refreshLevelLocks <= 0)
		{
			OnRefreshLevel.Invoke();
		}
		else
		{
			m_refreshLevelQueued = true;
		}
		if (m_refreshSpinsLocks <= 0)
		{
			OnRefreshSpins.Invoke();
		}
		else
		{
			m_refreshSpinsQueued = true;
		}
	}
}
