using TMPro;
using UnityEngine;

/// <summary>
/// Debug text over the game (operation posts, server data mismatches); shown only while enabled.
/// </summary>
public class DebugOverlay : SingletonBehaviour<DebugOverlay>
{
    public TextMeshProUGUI Text;

    public bool Enabled { get; private set; }

    public void Enable()
    {
        Enabled = true;
        Text.gameObject.SetActive(true);
    }

    public void Disable()
    {
        Enabled = false;
        Text.gameObject.SetActive(false);
    }

    public void SetText(string text)
    {
        Text.text = text;
    }

    public void AddText(string text)
    {
        Text.text += text;
    }
}
