/*
 * Popup shown after a failed server exchange: Start fills its fixed labels with localized text,
 * SetCode shows the status passed in, and the reconnect button's Restart asks GameProgress to
 * restart the application.
 */
using UnityEngine;
using TMPro;

public class ServerErrorPopup : MonoBehaviour
{
	public TextMeshProUGUI ErrorText;
	public TextMeshProUGUI CodeText;
	public TextMeshProUGUI PleaseReconnectText;
	public TextMeshProUGUI ButtonText;

	void Start()
	{
		ErrorText.text = Localization.Get("There was an issue communicating with the server.");
		PleaseReconnectText.text = Localization.Get("Please reconnect.");
		ButtonText.text = Localization.Get("Reconnect");
	}

	public void SetCode(string code)
	{
		CodeText.text = code;
	}

	public void Restart()
	{
		SingletonPersistentBehaviour<GameProgress>.Instance.RestartApplication();
	}
}
