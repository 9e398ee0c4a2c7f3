using UnityEngine;

/// <summary>
/// Closes the popup it sits on; its close button calls Close.
/// </summary>
public class ClosePopup : MonoBehaviour
{
    public void Close()
    {
        Destroy(gameObject);
    }
}
