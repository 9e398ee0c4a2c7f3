using UnityEngine;

/// <summary>
/// Points the tutorial finger at a top bar button, found by its object name.
/// </summary>
public class TopBarGuideFinger : SingletonBehaviour<TopBarGuideFinger>
{
    public RectTransform FingerImage;

    public void ShowOnMenuButton(string buttonName)
    {
        Transform button = SingletonBehaviour<TopBar>.Instance.transform.FindChildRecursively(buttonName);
        if (button == null)
        {
            Debug.LogError("Top bar button not found for the guide finger: " + buttonName);
            return;
        }
        FingerImage.gameObject.SetActive(true);
        FingerImage.position = button.position;
    }

    public void HideFinger()
    {
        FingerImage.gameObject.SetActive(false);
    }
}
