using System;
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

/// <summary>
/// Asks the player's name. Its OK button calls Submit, which stores a non-empty name, records it
/// as an operation and closes the popup.
/// </summary>
public class NameQuestionPopup : MonoBehaviour, IPopup
{
    public TextMeshProUGUI QuestionText;
    public TMP_InputField NameInput;

    private Action m_onClose;

    public void SetText(string text)
    {
        QuestionText.text = Localization.Get(text);
    }

    public void SetCloseCallback(Action onClose)
    {
        m_onClose = onClose;
    }

    public void Submit()
    {
        string name = NameInput.text == null ? string.Empty : NameInput.text.Trim();
        if (name.Length == 0)
        {
            return;
        }
        GameProgress.Current.Name = name;
        Economy.Engine.AddOperation(Operation.OperationType.SetAttribute, Operation.Attribute_Name, name);
        if (m_onClose != null)
        {
            m_onClose();
        }
        Destroy(gameObject);
    }
}
