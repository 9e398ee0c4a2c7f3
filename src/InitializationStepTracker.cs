/*
 * Times one initialization step from construction until Done, reporting its start and then its
 * elapsed Time.time seconds to Analytics.
 */
using UnityEngine;

public class InitializationStepTracker
{
    private string m_id;
    private float m_startTime;

    public InitializationStepTracker(string id)
    {
        m_id = id;
        m_startTime = Time.time;
        Analytics.Instance.InitializationStepStart(m_id);
    }

    public void Done()
    {
        Analytics.Instance.InitializationStepEnd(m_id, Time.time - m_startTime);
    }
}
