using UnityEngine;

/// <summary>
/// Map traffic; TrafficRoute names the kind of vehicle it sends.
/// </summary>
public class TrafficManager : MonoBehaviour
{
    public enum VehicleType
    {
        Car,
    }
}
