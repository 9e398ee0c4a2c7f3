using UnityEngine;

/// <summary>
/// A main view that the top bar tabs switch between. Hiding deactivates the view's children and
/// keeps its root active, so GameObject.Find still finds the view by its path.
/// </summary>
public class FullScreenView : MonoBehaviour
{
    public void ShowUI()
    {
        SetChildrenActive(true);
    }

    public void HideUI()
    {
        SetChildrenActive(false);
    }

    private void SetChildrenActive(bool active)
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(active);
        }
    }
}
