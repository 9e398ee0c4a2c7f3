using TMPro;
using UnityEngine;

/// <summary>
/// Asks the player to update the client; the update button opens the store page. It has no close:
/// the game waits behind it.
/// </summary>
public class ClientUpdateRequired : MonoBehaviour
{
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI BodyText;
    public TextMeshProUGUI VersionText;

    private string m_url;

    public void SetContents(string title, string body, string requiredVersion, string currentVersion, string url)
    {
        TitleText.text = title;
        BodyText.text = body;
        VersionText.text = "Required version " + requiredVersion + ", yours is " + currentVersion;
        m_url = url;
    }

    public void OpenStore()
    {
        Application.OpenURL(m_url);
    }
}
