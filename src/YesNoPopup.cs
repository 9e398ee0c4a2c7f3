/*
 * Three-choice confirmation popup: Setup fills the title and button labels and stores the
 * callback, and each of the Yes, No and Cancel handlers reports its Result once and then destroys
 * the popup. Setup must run before any button is clicked.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.UI;

#pragma warning disable 0649

public class YesNoPopup : MonoBehaviour 
{
	public TextMeshProUGUI Title;
	public TextMeshProUGUI YesText;
	public TextMeshProUGUI NoText;
	public GameObject Body;
	public Button YesButton;

	Action<Result> m_callback;

    public void Setup(string title, string yestext, string notext, Action<Result> callback)
    {
        Title.text = title;
		YesText.text = yestext;
		NoText.text = notext;
        m_callback = callback;
    }

	/// <summary>
	/// Only the Yes button's interactability is toggled here; the No and Cancel handlers stay
	/// callable.
	/// </summary>
	public void YesButtonState(bool active)
	{
		YesButton.interactable = active;
	}

    public void YesButtonClick()
    {
		m_callback(Result.Yes);
        Destroy(gameObject);
    }

	public void NoButtonClick()
	{
		m_callback(Result.No);
		Destroy(gameObject);
	}

	public void CancelButtonClick()
	{
		m_callback(Result.Cancel);
		Destroy(gameObject);
	}

	public enum Result
	{
		Yes,
		No,
		Cancel
	}
}
