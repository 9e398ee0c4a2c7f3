/*
 * Settings panel that mirrors the music, sound and notification settings with on/off object pairs,
 * flipping a setting on each click and redrawing its pair. The Facebook login and logout buttons
 * follow FB.IsLoggedIn; they are refreshed on enable, after a login request and by a per-frame
 * check. Disconnecting asks for confirmation in a yes/no popup, after which the settings menu is
 * reopened. Legal links open URLs from GameData.SettingsUrls.
 */
using UnityEngine;
using TMPro;

public class SettingsMenu : MonoBehaviour
{
	public GameObject MusicOn;
	public GameObject MusicOff;
	public GameObject SoundOn;
	public GameObject SoundOff;
	public GameObject NotificationsOn;
	public GameObject NotificationsOff;
	public GameObject FacebookLoginButton;
	public GameObject FacebookLogoutButton;
	public GameObject EULAMenu;
	public GameObject CreditsMenu;
	public GameObject PrivacyPolicyMenu;

	/// <summary>
	/// Exactly one object of the pair is active afterwards, the first when state is true.
	/// </summary>
	private void EnableButtons(GameObject on, GameObject off, bool state) {
		if (state) {
			on.SetActive (true);
			off.SetActive (false);
		} else {
			on.SetActive (false);
			off.SetActive (true);
		}
	}

	void Update() {
		// The logout button's visibility stands for the last login state shown, so a change that
		// lands after a click is picked up on a later frame.
		if (Facebook.Unity.FB.IsLoggedIn != FacebookLogoutButton.activeSelf) {
			SetFBButtonStates ();
		}
	}

	void OnEnable()
	{ 
		EnableButtons (MusicOn, MusicOff, SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Music);
		EnableButtons (SoundOn, SoundOff, SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Sound);
		EnableButtons (NotificationsOn, NotificationsOff, SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Notifications);
		SetFBButtonStates ();
	}

	private void SetFBButtonStates()
	{
		if (Facebook.Unity.FB.IsLoggedIn) {
			FacebookLogoutButton.SetActive (true);
			FacebookLoginButton.SetActive (false);
		} else {
			FacebookLoginButton.SetActive (true);
			FacebookLogoutButton.SetActive (false);
		}
	}

	public void ToggleSound()
	{
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Sound = !SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Sound;
		SingletonBehaviour<Audio>.Instance.UpdateSettings ();
		EnableButtons (SoundOn, SoundOff, SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Sound);
	}

	public void ToggleMusic()
	{
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Music = !SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Music;
		SingletonBehaviour<Audio>.Instance.UpdateSettings ();
		EnableButtons (MusicOn, MusicOff, SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Music);
	}

	public void ToggleNotifications()
	{
		// Checked before the flip: iOS registration runs only when notifications are about to turn
		// on.
		if (!SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Notifications) {
			SingletonBehaviour<LocalNotifications>.Instance.RegisterIOSNotifications();
		}

		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Notifications = !SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Notifications;
		EnableButtons (NotificationsOn, NotificationsOff, SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Notifications);
	}

	public void FacebookLogin() {
		SingletonBehaviour<FacebookHandler>.Instance.AnalyticsLatestSource = "settings";
		if (Facebook.Unity.FB.IsLoggedIn) {
			// Destroy is deferred to the end of the frame, so the popup below is still built; its
			// callback reopens settings whether the answer is yes or no.
			Destroy(gameObject);
			YesNoPopup popup = SingletonPersistentBehaviour<PopupFactory>.Instance.CreateYesNoPopup ();
			popup.Body.GetComponent<TextMeshProUGUI>().text = "Are you sure you want to disconnect from Facebook?";
			popup.Setup("Disconnect", Localization.Get("Yes"), Localization.Get("No"), delegate(YesNoPopup.Result result) {
				if(result == YesNoPopup.Result.Yes) {
					SingletonBehaviour<FacebookHandler>.Instance.Logout();
				}
				SingletonPersistentBehaviour<PopupFactory>.Instance.ShowSettingsMenu();
			});
		} else {
			SingletonBehaviour<FacebookHandler>.Instance.Login();
			// Shows the state right after the request; Update corrects it if the login finishes
			// later.
			SetFBButtonStates ();
		}
	}

	public void Close()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		Destroy(gameObject);
	}

	public void ShowCredits()
	{		
		Instantiate (CreditsMenu);
	}

	public void ShowEULA()
	{
		Application.OpenURL (SingletonPersistentBehaviour<GameData>.Instance.SettingsUrls ["EULA"]);
	}

	public void ShowPrivacyPolicy()
	{
		Application.OpenURL (SingletonPersistentBehaviour<GameData>.Instance.SettingsUrls ["PRIVACY_POLICY"]);
	}
}
