using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A tutorial overlay: shows the step's text and, on request, highlights one of its children.
/// Its continue button calls Continue, which hides the text and tells the tutorial.
/// </summary>
public class TutorialDialogue : MonoBehaviour
{
    public GameObject TextPanel;
    public TextMeshProUGUI Text;

    private Action m_onClose;
    private GameObject m_highlight;

    /// <summary>
    /// Shows the child with this name and hides the one shown before.
    /// </summary>
    public void SetHighlight(string objectName)
    {
        if (m_highlight != null)
        {
            m_highlight.SetActive(false);
        }
        Transform highlight = transform.FindChildRecursively(objectName);
        m_highlight = highlight != null ? highlight.gameObject : null;
        if (m_highlight != null)
        {
            m_highlight.SetActive(true);
        }
        else
        {
            Debug.LogError("Tutorial highlight not found: " + objectName);
        }
    }

    /// <summary>
    /// The text is a localization key; onClose runs once, when the player continues.
    /// </summary>
    public void Show(string text, Action onClose)
    {
        Text.text = Localization.Get(text);
        TextPanel.SetActive(true);
        m_onClose = onClose;
    }

    public void HideText()
    {
        TextPanel.SetActive(false);
    }

    public void Continue()
    {
        HideText();
        Action onClose = m_onClose;
        m_onClose = null;
        if (onClose != null)
        {
            onClose();
        }
    }
}
