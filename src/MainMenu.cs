/*
 * Profile menu that fills in the player's name, level, experience, version and account id each
 * time it is enabled. Its buttons open popups from PopupFactory or URLs from
 * GameData.SettingsUrls. The cheat button is hidden on every enable, and opening the cheat menu
 * also requires a development server.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.UI;
using SYRIVO.GameShared;

public class MainMenu : MonoBehaviour
{
	public TextMeshProUGUI PlayerName;
	public TextMeshProUGUI PlayerLevel;
	public TextMeshProUGUI PlayerExperience;
	public TextMeshProUGUI VersionNumber;
	public TextMeshProUGUI BeaconId;
	public Image PlayerLevelProgressBar;

	public GameObject CheatButton;

	void OnEnable()
	{	
		SYRIVO.GameShared.PlayerData player = GameProgress.Current;
		// A null or empty name shows a placeholder.
		if (string.IsNullOrEmpty (player.Name)) {
			PlayerName.text = "< not set yet >";
		} else {
			PlayerName.text = player.Name;
		}
		PlayerLevel.text = player.Level.ToString ();
		// Application.version and the server's initial are joined into one string, passed as the
		// argument for $1.
		VersionNumber.text = Localization.Get("Version: $1 ", Application.version + SingletonPersistentBehaviour<GameProgress>.Instance.GetCurrentServerInitial());
		BeaconId.text = Localization.Get("User Id: $1", SingletonBehaviour<GameClient>.Instance.GetHatchAccountId());

		SetLevelValues (player);
		CheatButton.SetActive (false);
	}

	public void Close()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		Destroy(gameObject);
	}

	public void OpenCheatMenu()
	{
		if (SingletonPersistentBehaviour<GameProgress>.Instance.IsDevelopment) {
			SingletonPersistentBehaviour<PopupFactory>.Instance.ShowCheatMenu ();
		}
	}

	public void OpenSettingsMenu()
	{
		SingletonPersistentBehaviour<PopupFactory>.Instance.ShowSettingsMenu ();
	}

	public void OpenShop()
	{
		SingletonPersistentBehaviour<PopupFactory>.Instance.ShowIapShop ();
	}

	public void ChangeAvatar() {
		SingletonPersistentBehaviour<PopupFactory>.Instance.ShowChangeAvatarPopup ();
	}

	public void FollowOnTwitter()
	{
		Application.OpenURL (SingletonPersistentBehaviour<GameData>.Instance.SettingsUrls ["CYTAVIK_TWITTER"]);
	}

	public void FollonOnFacebook()
	{
		Application.OpenURL (SingletonPersistentBehaviour<GameData>.Instance.SettingsUrls ["CYTAVIK_FACEBOOK"]);
	}

	public void OpenTrailer()
	{
		Application.OpenURL (SingletonPersistentBehaviour<GameData>.Instance.SettingsUrls ["GAME_TRAILER"]);
	}

	public void OpenHelpAndSupport()
	{
		Application.OpenURL (SingletonPersistentBehaviour<GameData>.Instance.SettingsUrls ["SUPPORT"]);
	}

	private void SetLevelValues (SYRIVO.GameShared.PlayerData player)
	{		
		SYRIVO.GameShared.BigInt startXP, nextXP;
		Economy.Engine.PlayerLevel.RequiredExp (out startXP, out nextXP);
				
		// Earnings times 60 is shown in short form against the next level's threshold in full
		// form; startXP is not displayed.
		PlayerExperience.text = (player.Earnings * 60).MoneyShort () + " / " + nextXP.Money ();
		// The fill comes from a separate percentage call, not from the two numbers in the text.
		PlayerLevelProgressBar.fillAmount = Economy.PlayerLevel.GetPercentageToNextLevel ();
	}

	void Update()
	{
	}
}
