using UnityEngine;

/// <summary>
/// The world position the map camera starts from (WorldMap's World zoom).
/// </summary>
public class CameraTarget : MonoBehaviour
{
    public Vector3 CameraTargetPosition;
}
