using UnityEngine;

/// <summary>
/// Makes its object receive touches while enabled; ZoomStateActivator turns it off with the
/// object's content.
/// </summary>
public class Touchable : MonoBehaviour
{
}
