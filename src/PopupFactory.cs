/*
 * Creates the game's popups and menus from prefab references set on a persistent singleton, making
 * one fresh copy per call. Callers reach it through
 * SingletonPersistentBehaviour<PopupFactory>.Instance. Each Show or Create method instantiates its
 * prefab and, where needed, passes data to the copy's component straight after Instantiate, before
 * the copy's Start runs. Methods that return the instance or a component let callers configure it
 * further; the others leave the popup to manage itself. Nothing tracks open popups apart from
 * LevelUpPopupInstance, so repeated calls stack duplicate copies.
 */
using System;
using SYRIVO.GameShared;
using UnityEngine;

public class PopupFactory : SingletonPersistentBehaviour<PopupFactory>
{
	/// <summary>
	/// Prefab templates assigned in the Inspector; the methods below clone them and do not modify
	/// these fields.
	/// </summary>
	public GameObject WelcomePopup;
	public GameObject NamePopup;
	public GameObject AvatarSelectionPopup;
	public GameObject ChangeAvatarPopup;
	public MainMenu MainMenuView;
	public GameObject ErrorPopup;
	public GameObject FacebookErrorPopup;
	public GameObject StealPopup;
	public GameObject ServerSelection;
	public GameObject PvPEventStartedPopup;
	public GameObject PvPEventRewardPopup;
	public GameObject PvPEventDialog;
	public GameObject BuyMoreSpinsPopup;
	public GameObject BuyBusinessUpgradePopup;
	public GameObject UnlockBusinessPopup;
	public GameObject IapShopPopup;
	public GameObject InfoPopup;
	public GameObject LeaderboardPopup;
	public GameObject FTUEFacebookPopup;
	public GameObject FacebookBenefitsPopup;
	public GameObject ConnectedToFacebookPopup;
	public GameObject FacebookAccountConflictPopup;
	public GameObject CheatMenu;
	public GameObject SettingsMenu;
	public GameObject NotEnoughCustomersPopup;

	/// <summary>
	/// Typed prefab fields: Instantiate on a component reference clones its whole GameObject and
	/// returns the matching component on the copy, so no GetComponent call is needed.
	/// </summary>
	public LevelUp PlayerLevelUpPopup;
	public ClientUpdateRequired ClientUpdateRequired;
	public GameObject ServerMaintenance;
	public AnalyticsEventListPopup AnalyticsEventListPopup;
	public PvPCheatMenu PvPCheatMenuPopup;
	public ServerErrorPopup ServerErrorPopup;
	public JackpotCongratulations JackpotCongratulations;
	public IapBoughtPopup IapBought;
	public TestDialog TestDialog;
	public YesNoPopup YesNoPopup;

	/// <summary>
	/// Holds the GameObject of the most recent level-up popup; each ShowPlayerLevelUpPopup call
	/// overwrites it, and nothing here clears it when that popup is destroyed.
	/// </summary>
	public GameObject LevelUpPopupInstance;
	
	public GameObject FullScreenTouchBlocker;

	public GameObject ShowFullScreenTouchBlocker()
	{
		return Instantiate(FullScreenTouchBlocker);
	}

	public GameObject CreateErrorDialog()
	{
		return Instantiate(ErrorPopup);
	}

	public void ShowFacebookErrorPopup()
	{
		Instantiate(FacebookErrorPopup);
	}

	/// <summary>
	/// The welcome prefab's root must carry an IPopup component, which stores the close callback
	/// for when the player dismisses the popup.
	/// </summary>
	public void ShowWelcomePopup(Action onclose)
	{
		GameObject obj = Instantiate(WelcomePopup);
		obj.GetComponent<IPopup>().SetCloseCallback(onclose);
	}

	public void ShowNamePopup(Action onclose)
	{
		GameObject obj = Instantiate(NamePopup);
		obj.GetComponent<IPopup>().SetCloseCallback(onclose);
	}

	public void ShowAvatarSelectionPopup()
	{
		Instantiate(AvatarSelectionPopup);
	}

	public void ShowChangeAvatarPopup()
	{
		Instantiate(ChangeAvatarPopup);
	}

	public void ShowInfoPopup(string text)
	{
		GameObject obj = Instantiate(InfoPopup);
		obj.GetComponent<InfoPopup>().InfoText.text = text;
	}

	public void ShowPvPEventStartedPopup()
	{
		Instantiate(PvPEventStartedPopup);
	}

	public void ShowPvPRewardPopup(PvPEvent pvpEvent)
	{
		GameObject obj = Instantiate(PvPEventRewardPopup);
		obj.GetComponent<PvPEventRewardPopup>().SetEvent(pvpEvent);
	}

	/// <summary>
	/// When gotoClaim is true the dialog is switched to tab index 1; otherwise it keeps whatever
	/// tab the prefab opens on.
	/// </summary>
	public void ShowPvPEventDialog(bool gotoClaim)
	{
		GameObject obj = Instantiate(PvPEventDialog);
		if (gotoClaim)
		{
			obj.GetComponent<PvPEventDialog>().SwitchTab(1);
		}
	}

	public MainMenu ShowMainMenuView()
	{
		return Instantiate(MainMenuView);
	}

	public GameObject ShowStealPopup()
	{
		return Instantiate(this.StealPopup);
	}

	public void ShowServerSelectionPopup()
	{
		Instantiate(ServerSelection);
	}

	public void ShowLeaderBoardPopup()
	{
		Instantiate(LeaderboardPopup);
	}

	/// <summary>
	/// Returns the popup with no content; callers must call Setup before any button can be clicked,
	/// since every button invokes the stored callback.
	/// </summary>
	public YesNoPopup CreateYesNoPopup()
	{
		return Instantiate(YesNoPopup);
	}

	public ClientUpdateRequired CreateUpdateRequiredDialog()
	{
		return Instantiate(this.ClientUpdateRequired);
	}

	public void ShowAnalyticsLog()
	{
		Instantiate(AnalyticsEventListPopup);
	}

	public void ShowPvPCheatMenu()
	{
		Instantiate(PvPCheatMenuPopup);
	}

	public void ShowTestDialog()
	{
		Instantiate(TestDialog);
	}

	public void ShowBuyMoreSpinsPopup()
	{
		Instantiate(BuyMoreSpinsPopup);
	}

	public void ShowPlayerLevelUpPopup(PlayerLevelConfigurationRow levelUpData, RewardConfigurationRow reward)
	{
		LevelUp component = Instantiate(PlayerLevelUpPopup);
		LevelUpPopupInstance = component.gameObject;
		component.Initialize(levelUpData, reward);
	}

	public void ShowIapBoughtPopup(System.Collections.Generic.List<IapConfigurationRow> data)
	{
		IapBoughtPopup component = Instantiate(IapBought);
		component.SetValues(data);
	}

	public void ShowIapShop()
	{
		Instantiate(IapShopPopup);
	}

	public void ShowFTUEFacebookPrompt(Action onclose)
	{
		GameObject obj = Instantiate(FTUEFacebookPopup);
		obj.GetComponent<IPopup>().SetCloseCallback(onclose);
	}

	public void ShowFacebookBenefitsPopup()
	{
		Instantiate(FacebookBenefitsPopup);
	}

	/// <summary>
	/// GetComponentInChildren also searches the root, so FacebookBenefitsCanvas may sit anywhere in
	/// the prefab; enabling OneTimeRewardsPanel adds the one-time rewards section to this popup.
	/// </summary>
	public void ShowConnectedToFacebookPopup()
	{
		GameObject obj = Instantiate(ConnectedToFacebookPopup);
		obj.GetComponentInChildren<FacebookBenefitsCanvas>().OneTimeRewardsPanel.SetActive(true);
	}

	public void ShowFacebookAccountConflictPopup(PlayerData data)
	{
		GameObject obj = Instantiate(FacebookAccountConflictPopup);
		obj.GetComponent<FacebookAccountConflict>().SetServerStateValues(data);
	}

	/// <summary>
	/// SetCode runs before ServerErrorPopup.Start, which fills the other labels but leaves CodeText
	/// alone, so the status text is kept.
	/// </summary>
	public void ShowServerErrorDialog(string statusText)
	{
		ServerErrorPopup component = Instantiate(ServerErrorPopup);
		component.SetCode(statusText);
	}

	public void ShowBuyBusinessUpgrade(BusinessData data)
	{
		GameObject obj = Instantiate(BuyBusinessUpgradePopup);
		obj.GetComponent<BuyBusinessUpgrade>().Data = data;
	}

	public void ShowUnlockBusinessUpgrade(Area area, Business business)
	{
		GameObject obj = Instantiate(UnlockBusinessPopup);
		obj.GetComponent<UnlockBusiness>().Area = area;
		obj.GetComponent<UnlockBusiness>().Business = business;
	}

	public JackpotCongratulations ShowSpinnerJackpotCongratulations()
	{
		return Instantiate(JackpotCongratulations);
	}

	public void ShowSettingsMenu()
	{
		Instantiate(SettingsMenu);
	}

	public void ShowCheatMenu()
	{
		Instantiate(CheatMenu);
	}

	public void CreateMaintenanceDialog()
	{
		Instantiate(ServerMaintenance);
	}

	/// <summary>
	/// customerCount arrives already formatted as text; the label is found by the child name
	/// CustomersText anywhere under the root, so renaming that child in the prefab makes the lookup
	/// fail.
	/// </summary>
	public void ShowNotEnoughCustomersPopup(String customerCount)
	{
		GameObject obj = Instantiate(NotEnoughCustomersPopup);
		TMPro.TextMeshProUGUI customersText = TransformCategory.FindChildRecursively(obj.transform, "CustomersText").GetComponent<TMPro.TextMeshProUGUI>();
		customersText.text = customerCount;
	}
}
