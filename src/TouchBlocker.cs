using UnityEngine;

/// <summary>
/// Blocks touches on the whole screen while anyone holds a lock. Locks are counted, so one user's
/// release doesn't unblock another's.
/// </summary>
public class TouchBlocker : SingletonBehaviour<TouchBlocker>
{
    /// <summary>
    /// Full-screen object that catches the touches; active while blocking.
    /// </summary>
    public GameObject Blocker;

    private int m_locks;

    public void SetLock(bool locked)
    {
        m_locks = Mathf.Max(0, m_locks + (locked ? 1 : -1));
        Blocker.SetActive(m_locks > 0);
    }

    public void SetBlocking(bool blocking)
    {
        SetLock(blocking);
    }
}
