using UnityEngine;

/// <summary>
/// Marks the region map shown by MapView; market widgets under it know they are drawn on the map.
/// </summary>
public class RegionView : MonoBehaviour
{
}
