/*
 * Base class for a vehicle on a TrafficRoute. Send is an empty virtual method for subclasses.
 * OnTripComplete removes the vehicle from its route's list and then destroys its GameObject.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour {

    protected TrafficRoute m_parent;

    /// <summary>
    /// Routes read this flag so that every vehicle they send later travels in the same direction.
    /// </summary>
    bool m_directionReversed = false;

    public bool DirectionReversed
    {
        get
        {
            return m_directionReversed;
        }
        set
        {
            m_directionReversed = value;
        }
    }

    public virtual void Send(TrafficRoute parent, string pathName, float pathDuration, bool reverseDirection) { }

    public void OnTripComplete()
    {
        m_parent.RouteCompleted(this);
        Destroy(gameObject);
    }
}
