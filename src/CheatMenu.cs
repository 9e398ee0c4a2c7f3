/*
 * Debug panel that shows account and server details and offers cheat actions. OnEnable fills the
 * info labels and hides the button template. Start clones that template into two pages of buttons,
 * keyed by name in m_buttons, and later clicks look buttons up there to change their titles and
 * colours. Flag buttons flip bits in the player's Flags and repaint green or red. Close saves
 * progress only when CheatsUsed is set, and also posts player data when the server-authority
 * button was clicked and authority is now on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using SYRIVO.GameShared;
using System;

public class CheatMenu : MonoBehaviour
{
	public Text PlayerUID;
	public Text PlayerHatchId;
	public Text ServerName;
	public Text Cheat1;
	public Text Cheat2;
	public Text Cheat3;
	public CanvasGroup Cheats;
	public GameObject EnableCheatsButton;
	public Text PlayerFacebookUserID;
	public GameObject FacebookLoginButton;
	public Image FBProfileImage;

	public GameObject CheatPanel_1;
	public GameObject CheatPanel_2;
	public GameObject CheatButtonTemplate;
	/// <summary>
	/// Filled only by AddCheatButton, starting in Start; the SetButton helpers index it directly,
	/// so an unknown key throws KeyNotFoundException.
	/// </summary>
	private Dictionary<string, GameObject> m_buttons;
	/// <summary>
	/// Set by the server-authority button and read only in Close.
	/// </summary>
	private bool m_forceSaveToServer;

	public void OnEnable()
	{
		// Previews, for 30 and 1440 minutes, the same earnings-times-minutes amount that
		// CashForMinutes would add.
		SetCheatTexts (Cheat2, 30);
		SetCheatTexts (Cheat3, 1440);
		RefreshButtonStates ();
		// A Server value of 0 shows Development; any other value shows Staging.
		ServerName.text = SingletonPersistentBehaviour<GameProgress>.Instance.Server == 0 ? "Development" : "Staging";
		PlayerUID.text = "UID: " + SingletonPersistentBehaviour<GameProgress>.Instance.GetCurrentAccount().UID;

        // Without a session the label keeps its previous text.
        if (SingletonBehaviour<GameClient>.Instance.HatchSession != null)
        {
            PlayerHatchId.text = "Beacon ID: " + SingletonBehaviour<GameClient>.Instance.HatchSession.GetAccountId(); 
        }

		if (SingletonBehaviour<FacebookHandler>.Instance != null) {
			string fbUserId = SingletonBehaviour<FacebookHandler>.Instance.GetOwnUserId ();
			PlayerFacebookUserID.text = "FB UserID: " + (fbUserId != null ? fbUserId : "Not logged in");
		}
		SingletonBehaviour<OperationRecorder>.Instance.PublishOperations ();
		// The template stays hidden; AddCheatButton activates each clone.
		CheatButtonTemplate.SetActive (false);
		ShowCheatPanel_1 ();
	}

	public void ShowCheatPanel_1() {
		CheatPanel_1.SetActive (true);
		CheatPanel_2.SetActive (false);
	}

	public void ShowCheatPanel_2() {
		CheatPanel_1.SetActive (false);
		CheatPanel_2.SetActive (true);
	}

	private string GetServerAuthorityTitle() {
		return "ServerAuthority " + (SingletonPersistentBehaviour<GameProgress>.Instance.Player.ServerAuthority ? "On" : "Off");
	}

	private void SetButtonTitle(string key, string title) {
		GameObject button = m_buttons [key];
		button.GetComponentInChildren<TextMeshProUGUI> (true).text = title;
	}

	private void SetButtonColor(string key, Color color) {
		GameObject button = m_buttons [key];
		button.GetComponent<Image>().color = color;
	}

	public void Start()
	{
		m_buttons = new Dictionary<string, GameObject> ();
		AddCheatButton (1, "markettoken", "+1 Market purchase token", () => {
			SingletonPersistentBehaviour<GameProgress>.Instance.Player.MarketPurchaseTokens += 1;
		});
		// The title is read once here; the click handler rewrites it after flipping the value.
		AddCheatButton (1, "servermode", GetServerAuthorityTitle(), delegate() {
			SingletonPersistentBehaviour<GameProgress>.Instance.Player.ServerAuthority = !SingletonPersistentBehaviour<GameProgress>.Instance.Player.ServerAuthority;
			SetButtonTitle("servermode", GetServerAuthorityTitle());
			m_forceSaveToServer = true;
		});
		AddCheatButton(1, "ChangeName", "Change name", ChangeName);
		AddCheatButton(1, "skiptutorial", "Skip Tutorial", delegate () {
			ResetDailyTasks();
			Economy.Engine.Tutorial.CompleteTutorial();
			PlayerData player = SingletonPersistentBehaviour<GameProgress>.Instance.Player;
			// ORs the mask in, so bits already set stay set.
			player.Flags = player.Flags | 95L;
		});
		AddCheatButton(1, "dailies", "Refresh Daily Tasks", delegate () {
			ResetDailyTasks();
		});
		AddCheatButton(1, "Crash", "Crash the game", delegate () {
			Debug.LogError("Cheat menu test crash!");
			Crash(0);
		});

		// Page 2 button whose title and colour track OperationRecorder.PublishImmediately.
		CreateStateButton (2, "publishOps", "Post Ops Immediately",
			() => SingletonBehaviour<OperationRecorder>.Instance.PublishImmediately,
			(x) => SingletonBehaviour<OperationRecorder>.Instance.PublishImmediately = x);
		CreateFlagCheatButtons ();
	}

	void Crash(int i) {
		// The post-increment passes i unchanged, and the method never returns, so this recursion
		// ends in a stack overflow.
		Crash (i++);
	}

	/// <summary>
	/// readState reads the state and writeState writes it, so the title and colour always follow the
	/// value read back after the toggle.
	/// </summary>
	private void CreateStateButton(int page, string buttonName, string buttonTitle, Func<bool> readState, Action<bool> writeState) {
		AddCheatButton (page, buttonName, buttonTitle + (readState() ? " On" : " Off"), () => {
			// The colour is set only in this handler, so before the first click the button keeps
			// the template's colour.
			writeState(!readState());
			SetButtonTitle(buttonName, buttonTitle + (readState() ? " On" : " Off"));
			Color color = Color.black;
			if (readState()) {
				color = color.FromU32 (0x44BB44);
			} else {
				color = color.FromU32 (0xBB4444);
			}
			SetButtonColor (buttonName, color);
		});
	}

	/// <summary>
	/// Marks the initial task done, empties the saved task list, resets the engine's tasks and the
	/// task overlay when one exists, then zeroes both scheduled-update times.
	/// </summary>
	private static void ResetDailyTasks()
	{
		var player = SingletonPersistentBehaviour<GameProgress>.Instance.Player;
		player.SetFlag (PlayerFlags.InitialTaskComplete);
		player.TaskData = new List<String> ();
		Economy.Engine.Tasks.ResetTasks ();
		if (SingletonBehaviour<TaskOverlay>.Instance != null) {
			SingletonBehaviour<TaskOverlay>.Instance.ResetTaskDetails ();
		}
		player.LastScheduledHardTaskUpdate = 0;
		player.LastScheduledEasyTaskUpdate = 0;
	}

	private void CreateFlagCheatButtons()
	{
		// Each title doubles as the m_buttons key, so it must differ from every other key; a
		// repeat would replace the earlier entry.
		AddCheatFlagButton ("MapDrops", 1L);
		AddCheatFlagButton ("NewsTicker", 2L);
		AddCheatFlagButton ("HardCurrency", PlayerFlags.UseHardCurrency);
		AddCheatFlagButton ("Spinner Doubler", 8L);
		AddCheatFlagButton ("Spinner Jackpot", PlayerFlags.SpinnerJackpotActive);
		AddCheatFlagButton ("Notification Settings Asked", 32L);
		AddCheatFlagButton ("Daily Tasks", PlayerFlags.InitialTaskComplete);
	}

	private void AddCheatFlagButton(string title, long flag)
	{
		var player = SingletonPersistentBehaviour<GameProgress>.Instance.Player;
		// The player object is captured here, so the handler flips bits on the instance that was
		// current at creation.
		AddCheatButton(2, title, title + (player.IsFlagSet(flag) ? " On" : " Off"), delegate () {
			if (player.IsFlagSet(flag)) {
				// A set flag is cleared with StateFlags.UnSet, which returns the new mask; a clear
				// flag is set.
				player.Flags = StateFlags.UnSet(player.Flags, flag);
			} else {
				player.SetFlag(flag);
			}
			UpdateFlagButton(title, flag);
		});
		// Paints the initial colour, which AddCheatButton does not set.
		UpdateFlagButton (title, flag);
	}

	private void UpdateFlagButton (string title, long flag)
	{
		var player = SingletonPersistentBehaviour<GameProgress>.Instance.Player;
		if (player.IsFlagSet (flag)) {
			SetButtonColor(title, Color.green);
		} else {
			SetButtonColor(title, Color.red);
		}
		SetButtonTitle (title, title + (player.IsFlagSet (flag) ? " On" : " Off"));
	}

	private void AddCheatButton(int panel, string key, string title, System.Action action)
	{
		GameObject button = Instantiate(CheatButtonTemplate);
		button.SetActive (true);

		// Any panel number other than 1 goes to the second page.
		if (panel == 1) {
			// Passing false keeps the clone's local layout values rather than its world position.
			button.transform.SetParent (CheatPanel_1.transform, false);
		} else {
			button.transform.SetParent (CheatPanel_2.transform, false);
		}

		button.name = title;

		button.GetComponentInChildren<TextMeshProUGUI>(true).text = title;
		// Clears runtime listeners before wiring the action.
		button.GetComponent<Button>().onClick.RemoveAllListeners();
		button.GetComponent<Button>().onClick.AddListener(() => { action(); });
		// The indexer assignment means a repeated key replaces the stored button, while the
		// earlier clone stays on its page.
		m_buttons [key] = button;
	}

	private void RefreshButtonStates()
	{
		// Cheats become interactable only on the Development server once CheatsUsed is set;
		// EnableCheats sets it and calls back here. Other servers hide both the enable button and
		// the Facebook login button.
		if (SingletonPersistentBehaviour<GameProgress>.Instance.Server == ServerType.Development) {
			if (GameProgress.Current.CheatsUsed) {
				Cheats.interactable = true;
				EnableCheatsButton.SetActive (false);
			} else {
				Cheats.interactable = false;
				EnableCheatsButton.SetActive(true);
			}
			FacebookLoginButton.SetActive(true);
		} else {
			Cheats.interactable = false;
			EnableCheatsButton.SetActive(false);
			FacebookLoginButton.SetActive (false);
		}
	}

	public void ChangeName() {
		NameQuestionPopup popup = Instantiate(SingletonBehaviour<ClientViewState>.Instance.NameQuestionPopup);
		popup.SetText("Set name");
		// An empty callback is passed, so closing the popup triggers nothing here.
		popup.SetCloseCallback(delegate{}); 
	}

	public void ShowLevelUpPopup() {
		// Uses the fourth configured level, so the level list needs at least four entries.
		GameProgress.OnPlayerLevelUp.Invoke (Economy.PlayerLevel.PlayerLevelConfiguration.Levels[3]);
	}

	public void Reset()
	{
		SingletonPersistentBehaviour <GameProgress>.Instance.Reset();
		SingletonBehaviour<FacebookHandler>.Instance.ClearCache ();
		Close();
	}

	private void SetCheatTexts(Text label, int minutes) {
		BigInt money = Economy.Model.CalculatePlayerEarningsPerSecond (GameProgress.Current);
		// With 5 per second, 30 minutes gives 5 * 60 * 30 = 9000, shown as "30min" with the
		// formatted amount on a second line.
		label.text = "" + minutes + "min\n$" + (money * 60 * minutes ).Money();
	}

	public void CashForMinutes(int minutes)
	{
		BigInt money = Economy.Model.CalculatePlayerEarningsPerSecond (GameProgress.Current);
		Economy.Model.AddCash(money * 60 * minutes);
		GameProgress.Current.CheatsUsed = true;
	}

	public void CustomersCheat(int customers)
	{
		Economy.Model.AddCustomers(customers);
		GameProgress.Current.CheatsUsed = true;
	}

	/// <summary>
	/// Unlike the cash, customer and token cheats, this and AddHardCurrency leave CheatsUsed unset,
	/// so on their own they do not make Close save.
	/// </summary>
	public void PerkCheat()
	{
		Economy.Perk.AddRandomPerk ();
	}

	public void InnovationTokenCheat()
	{
		Economy.Model.Player.InnovationTokens += 100;
		GameProgress.Current.CheatsUsed = true;
	}

	public void StealCheat()
	{
		SingletonPersistentBehaviour<PopupFactory>.Instance.ShowStealPopup();
		GameProgress.Current.CheatsUsed = true;
	}

	public void AddHardCurrency()
	{
		Economy.Model.AddHardCurrencyFree (1000, "cheatmenu");
	}

	public void RefillSpins()
	{
		GameProgress.Current.CheatsUsed = true;
		// Spins are refilled to the configured maximum rather than incremented.
		GameProgress.Current.Spins = GameData.Config.SpinMax;
	}

	public void EnableCheats()
	{
		GameProgress.Current.CheatsUsed = true;
		RefreshButtonStates();
	}

	public void ToggleSound(bool status){
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Sound = status;
		SingletonBehaviour<Audio>.Instance.UpdateSettings ();
	}

	public void ToggleMusic(bool status){
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Music = status;
		SingletonBehaviour<Audio>.Instance.UpdateSettings ();
	}

	public void ChangeServer()
	{
		SingletonPersistentBehaviour<PopupFactory>.Instance.ShowServerSelectionPopup ();
	}

	public void FacebookLogin() {
		// Acts as a toggle: logs out when logged in, and logs in otherwise.
		if (Facebook.Unity.FB.IsLoggedIn) {
			SingletonBehaviour<FacebookHandler>.Instance.Logout ();
		}
		else {
			SingletonBehaviour<FacebookHandler>.Instance.Login ();
		}
	}

	public void AnalyticsLog()
	{
		// The analytics log is shown every time; the debug overlay flips only when one exists.
		SingletonPersistentBehaviour<PopupFactory>.Instance.ShowAnalyticsLog ();
		if (SingletonBehaviour<DebugOverlay>.Instance) {
			if (SingletonBehaviour<DebugOverlay>.Instance.Enabled){
				SingletonBehaviour<DebugOverlay>.Instance.Disable();
			} else {
				SingletonBehaviour<DebugOverlay>.Instance.Enable();
			}
		}
	}

	public void Close()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		// Saving happens only when cheats were used; the server post also needs the
		// server-authority button to have been clicked during this menu's life and authority to be
		// on now.
		if (Economy.Model.Player.CheatsUsed) {
			SingletonPersistentBehaviour<GameProgress>.Instance.Save ();
			if (m_forceSaveToServer && SingletonPersistentBehaviour<GameProgress>.Instance.Player.ServerAuthority) {
				SingletonPersistentBehaviour<GameProgress>.Instance.PostPlayerData ();
			}
		}

		SingletonBehaviour<TopBar>.Instance.ShowMapView();
		Destroy(gameObject);
	}

	public void ShowPvPCheatMenu() {
		SingletonPersistentBehaviour<PopupFactory>.Instance.ShowPvPCheatMenu ();
	}

	public void ShowTestDialog() {
		SingletonPersistentBehaviour<PopupFactory>.Instance.ShowTestDialog();
	}

	public void ResetTutorials() {
		// Resets tutorial state and closes the menu, going through the same save path.
		Economy.Engine.Tutorial.Reset();
		Close();
	}
}
