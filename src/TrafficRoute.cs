using UnityEngine;
using System.Collections.Generic;
using SYRIVO.GameShared;

/// <summary>
/// Connects two businesses by a path. All vehicles currently on the route travel in the same
/// direction.
/// </summary>
public class TrafficRoute : MonoBehaviour {

    public int StartBusinessKey;
    public int EndBusinessKey;

    public float Duration = 0f;
    public TrafficManager.VehicleType Vehicle = TrafficManager.VehicleType.Car;

    List<Vehicle> m_vehicles = new List<Vehicle>();

    iTweenPath m_tweenPath;

    /// <summary>
    /// A route is usable only when both business keys resolve in the economy model.
    /// </summary>
    public bool IsValid()
    {
        var start = Economy.Model.GetBusinessData(StartBusinessKey);
        var end = Economy.Model.GetBusinessData(EndBusinessKey);

        return (start != null && end != null);
    }

    public void SendVehicle(GameObject vehicle)
    {
        Vehicle v = vehicle.GetComponent<Vehicle>();

        bool direction = false;
        // Direction follows the oldest vehicle still on the route. Once RouteCompleted empties the
        // list, the next vehicle picks a new random direction.
        if(m_vehicles.Count > 0)
        {
            // Make sure that vehicles going on this route are always going in the same direction
            direction = m_vehicles[0].DirectionReversed;
        }
        else
        {
            // First vehicle, pick a direction at random
            direction = (Random.Range(0, 2) % 2 == 1) ? true : false;
        }

        v.Send(this, m_tweenPath.pathName, Duration, direction);
        m_vehicles.Add(v);
    }

    public void RouteCompleted(Vehicle v)
    {
        m_vehicles.Remove(v);
    }

    // Use this for initialization
    void OnEnable ()
    {
        // SendVehicle needs the path, so this component must exist by the time the route is
        // enabled.
        m_tweenPath = GetComponent<iTweenPath>();
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
