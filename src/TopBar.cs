/*
 * Runs the game's top bar: the tab buttons that switch between the full-screen map, spinner,
 * leaderboard and perks views or open the main menu, plus the cash, customer, hard-currency and
 * player-level readouts. OnEnable subscribes to refresh and level-up events, finds the view
 * objects by scene path, and queues ShowMapView for when game progress finishes initializing. Most
 * Show methods first call HideAll, which hides every view, re-enables the buttons and fires
 * OnSwitchMainTab, then show one view and record SelectedTab. Shown amounts are progress values
 * minus Pending, and each Refresh method animates only when the value differs from the last one
 * shown.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using System;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class TopBar : SingletonBehaviour<TopBar>
{
    public enum TabType
    {
        None,
        Spinner,
        Map,
        League,
        Perks,
        MainMenu
    }

    /// <summary>
    /// Unlike TabType, this adds Market, which GetCurrentViewType derives from the Map tab plus
    /// visible market info.
    /// </summary>
    public enum ViewType
    {
        Spinner,
        Map,
        League,
        Perks,
        Market,
        MainMenu,
        None
    }

    public enum IconType
    {
        Cash,
        Customer,
        Earnings,
        HardCurrency,
        Spins,
        BoxingGlove,
    }


    /// <summary>
    /// Amounts already in GameProgress but not yet shown; the Current properties subtract them, so
    /// readouts trail the real values by these amounts.
    /// </summary>
    public class PendingUpdates
    {
        public long Customers;

        public BigInt Cash;

        public long HardCurrency;

        public long Earnings;

        public long Spins;

        public int BoxingGloves;
    }
    public UnityEngine.Camera TopBarCamera;

    public NumericTextAnimator CashText;

    public TextFader CashTextPositiveDelta;

    public TextFader CashTextNegativeDelta;

    public NumericTextAnimator CustomersText;

    public TextFader CustomersTextPositiveDelta;

    public TextFader CustomersTextNegativeDelta;

    public NumericTextAnimator HardCurrencyText;

    public Button MapButton;

    public Button SpinnerButton;

    public Button LeaderboardButton;

    public Button PerksButton;

    public Button MainMenuButton;

    public GameObject TopPanel;

    public GameObject PlayerLevelBar;

    public Text PlayerLevelText;

    public TextMeshProUGUI PlayerLevelProgressText;

    public TextFader PlayerLevelProgressDelta;

    public Image PlayerLevelProgressImage;

    public CanvasGroup ButtonGroup;

    public RectTransform CashIconPlacement;

    public RectTransform CustomerIconPlacement;

    public RectTransform EarningsIconPlacement;

    public RectTransform BoxinGloveIconPlacement;

    public RectTransform HardCurrencyIconPlacement;

    public RectTransform SpinnerIconPlacement;

    public GameObject BuildInfoCamera;

    /// <summary>
    /// The view fields are found by root path in UpdateMenuReferences and are null when the scene
    /// lacks that object.
    /// </summary>
    private FullScreenView Leaderboard;

    private FullScreenView Spinner;

    private FullScreenView MapView;

    private FullScreenView Perks;

    private MainMenu Menu;

    /// <summary>
    /// The -1 starting values make the first refresh see a change, so the real value is drawn.
    /// </summary>
    private long LastCustomers = -1L;

    private BigInt LastCash = -1L;

    private long LastHardCurrency = -1L;

    private int LastShields = -1;

    private BigInt LastEarnings = -1L;

    private float m_nextMusicChange;

    public PendingUpdates Pending { get; private set; }

    private long CurrentCustomers
    {
        get
        {
            // With 1200 customers in progress and 200 pending, the bar shows 1000.
            return GameProgress.Current.Customers - Pending.Customers;
        }
    }

    private BigInt CurrentCash
    {
        get
        {
            return GameProgress.Current.Cash - Pending.Cash;
        }
    }

    private long CurrentHardCurrency
    {
        get
        {
            return GameProgress.Current.HardCurrency - Pending.HardCurrency;
        }
    }

    public long CurrentSpins
    {
        get
        {
            return GameProgress.Current.Spins - Pending.Spins;
        }
    }

    private long CurrentShields
    {
        get
        {
            return GameProgress.Current.Shields - Pending.BoxingGloves;
        }
    }

    public TabType SelectedTab { get; private set; }

    public void DisableButtons()
    {
        ButtonGroup.interactable = false;
    }

    public void EnableButtons()
    {
        ButtonGroup.interactable = true;
    }

    /// <summary>
    /// None, MainMenu and any unlisted tab all map to MainMenu; the Map tab becomes Market only
    /// when a WorldMap exists and shows market info.
    /// </summary>
    public ViewType GetCurrentViewType()
    {
        switch (SelectedTab)
        {
            case TabType.Map:
                if (SingletonBehaviour<WorldMap>.Instance != null && SingletonBehaviour<WorldMap>.Instance.IsMarketInfoVisible)
                {
                    return ViewType.Market;
                }
                else
                {
                    return ViewType.Map;
                }
                
            case TabType.Spinner:

                return ViewType.Spinner;
            case TabType.League:

                return ViewType.League;
            case TabType.Perks:

                return ViewType.Perks;
            case TabType.None:

                return ViewType.MainMenu;
            case TabType.MainMenu:

                return ViewType.MainMenu;
            default:

                return ViewType.MainMenu;
        }
    }

    private void OnEnable()
    {
        // Created before any refresh handler is subscribed, because the Current properties read
        // it.
        Pending = new PendingUpdates();
        GameProgress.OnLeaderboardUpdate += LeaderboardReady;
        UIEventHandler.OnRefreshCash += RefreshCash;
        UIEventHandler.OnRefreshCustomers += RefreshCustomers;
        UIEventHandler.OnRefreshHardCurrency += RefreshHardCurrency;
        UIEventHandler.OnRefreshLevel += RefreshLevel;
        // Views are located before HideAll, so it can hide each view that is present.
        UpdateMenuReferences();
        SingletonPersistentBehaviour<GameProgress>.Instance.AddInitializationCompleteListener(ShowMapView);
        GameProgress.OnPlayerLevelUp += ShowLevelUpPopup;
        HideAll();
        SceneManager.sceneLoaded += LevelLoadCompleted;
    }

    /// <summary>
    /// Reports the level, asks the engine for the level's reward, shows the popup with both, and
    /// then pulses the XP bar.
    /// </summary>
    private void ShowLevelUpPopup(PlayerLevelConfigurationRow levelUpData)
    {
        BTAdjust.LevelUpEvent(levelUpData.Level);
        RewardConfigurationRow levelUpReward = Economy.Engine.PlayerLevel.GetLevelUpReward(levelUpData);
        SingletonPersistentBehaviour<PopupFactory>.Instance.ShowPlayerLevelUpPopup(levelUpData, levelUpReward);
        PulsateXPBar();
    }

    private void LevelLoadCompleted(Scene scene, LoadSceneMode mode)
    {
        // Re-finds the views after every scene load, so the fields point at the objects of the
        // newly loaded scene.
        UpdateMenuReferences();
    }

    private FullScreenView FindView(string name)
    {
        // With a leading slash GameObject.Find matches only root objects, and it does not return
        // inactive ones.
        GameObject viewObject = GameObject.Find(name);
        if (viewObject != null)
        {
            return viewObject.GetComponent<FullScreenView>();
        }
        return null;
    }

    private void UpdateMenuReferences()
    {
        MapView = FindView("/MapView");
        Spinner = FindView("/Spinner");
        Leaderboard = FindView("/Leaderboard");
        Perks = FindView("/Perks");
    }

    /// <summary>
    /// A one-shot handler: it unsubscribes itself after the first leaderboard update.
    /// </summary>
    private void LeaderboardReady()
    {
        updateLeaderboardAccess();
        GameProgress.OnLeaderboardUpdate -= LeaderboardReady;
    }

    /// <summary>
    /// Removes what OnEnable added, except the initialization listener, which GameProgress keeps.
    /// </summary>
    private void OnDisable()
    {
        GameProgress.OnLeaderboardUpdate -= LeaderboardReady;
        UIEventHandler.OnRefreshCash -= RefreshCash;
        UIEventHandler.OnRefreshCustomers -= RefreshCustomers;
        UIEventHandler.OnRefreshHardCurrency -= RefreshHardCurrency;
        UIEventHandler.OnRefreshLevel -= RefreshLevel;
        GameProgress.OnPlayerLevelUp -= ShowLevelUpPopup;
        SceneManager.sceneLoaded -= LevelLoadCompleted;
    }

    public void RefreshCustomers()
    {
        if (LastCustomers != CurrentCustomers)
        {
            long delta = CurrentCustomers - LastCustomers;
            // Only losses of 500 or more get a fader: a drop from 2000 to 1400 gives a delta of
            // -600, while a drop of 300 or any gain only updates the number.
            if (delta < 0 && Math.Abs(delta) > 499L)
            {
                // delta is negative here, so -delta gives the positive amount and the sign is added
                // by hand.
                CustomersTextNegativeDelta.CreateFader("-"+Format.Customers(-delta));
            }
            CustomersText.SetValue(CurrentCustomers, string.Empty);
            LastCustomers = CurrentCustomers;
        }
    }

    public void RefreshCash()
    {
        // BigInt values are compared with Compare rather than by reference.
        if (LastCash.Compare(CurrentCash) != 0)
        {
            BigInt delta = CurrentCash - LastCash;
            // Because of the check above, this runs for decreases: going from 500 to 350 passes
            // -150 to the fader, while increases only update the animated number.
            if (!(delta > 0L))
            {
                CashTextNegativeDelta.CreateCashFader(delta);
            }
            CashText.SetValue(CurrentCash, string.Empty);
            LastCash = CurrentCash;
        }
    }

    public void RefreshHardCurrency()
    {
        if (LastHardCurrency != CurrentHardCurrency)
        {
            HardCurrencyText.SetValue(CurrentHardCurrency, string.Empty);
            LastHardCurrency = CurrentHardCurrency;
        }
    }

    public void RefreshLevel()
    {
		// Skipped on the first call, while LastEarnings is still -1, so that call only records the
		// value.
		if (LastEarnings > 0L && LastEarnings.Compare(GameProgress.Current.Earnings) != 0)
		{
			BigInt delta = GameProgress.Current.Earnings - LastEarnings;
			// The delta is scaled by 60 to match the displayed earnings; a change from 10 to 12
			// passes 120.
			PlayerLevelProgressDelta.CreateCashFader(delta * 60L);
		}

        LastEarnings = GameProgress.Current.Earnings;

        // Of the two out values, only the second is shown, after the slash in the progress text.
        Economy.Engine.PlayerLevel.RequiredExp(out BigInt requiredExp, out BigInt level);

        PlayerLevelProgressText.text =
            "$" + Format.MoneyShort(GameProgress.Current.Earnings * 60L) +
            "/$" + Format.Money(level) + "/h";

        PlayerLevelText.text = string.Empty+GameProgress.Current.Level;

        PlayerLevelProgressImage.fillAmount = Economy.PlayerLevel.GetPercentageToNextLevel();
    }

    private void PulsateXPBar()
    {
        PlayerLevelBar.GetComponent<PulsateObject>().ForceActivate();
    }

    /// <summary>
    /// Locks or releases both the top-bar refresh and the TaskCompletion lock together, so calls
    /// with false and true should come in pairs.
    /// </summary>
    public void SetAllowRefresh(bool allow)
    {
        if (allow)
        {
            SingletonPersistentBehaviour<UIEventHandler>.Instance.ReleaseTopBarRefresh();
            SingletonPersistentBehaviour<UIEventHandler>.Instance.Release(UIEventHandler.LockType.TaskCompletion);
        }
        else
        {
            SingletonPersistentBehaviour<UIEventHandler>.Instance.LockTopBarRefresh();
            SingletonPersistentBehaviour<UIEventHandler>.Instance.Lock(UIEventHandler.LockType.TaskCompletion);
        }
    }

    /// <summary>
    /// Only views that were found are hidden, the map music starts only if it is not already
    /// playing, and an open main menu is closed.
    /// </summary>
    private void HideAll()
    {
        if (Spinner != null)
        {
            Spinner.HideUI();
        }
        if (Leaderboard != null)
        {
            Leaderboard.HideUI();
        }
        if (MapView != null)
        {
            MapView.HideUI();
        }
        if (Perks != null)
        {
            Perks.HideUI();
        }
        ResetButtons();
        highlightButton(null);
        if (!SingletonBehaviour<Audio>.Instance.IsEventActive("music/mus_map", null)) {
            SingletonBehaviour<Audio>.Instance.Event("music/mus_map");
        }
        if (Menu != null)
        {
            Menu.Close();
        }
        GameProgress.OnSwitchMainTab.Invoke();
    }

    /// <summary>
    /// The leaderboard button is not simply enabled; updateLeaderboardAccess decides it.
    /// </summary>
    private void ResetButtons()
    {
        SpinnerButton.interactable = true;
        updateLeaderboardAccess();
        MapButton.interactable = true;
        MainMenuButton.interactable = true;
        PerksButton.interactable = true;
    }

    /// <summary>
    /// Requires loaded progress with a non-empty player name and an initialized LeaderboardData
    /// singleton.
    /// </summary>
    private bool isLeaderboardAccessible()
    {
        if (GameProgress.Current == null || string.IsNullOrEmpty(
            GameProgress.Current.Name))
        {
            return false;
        }
        else
		{
			return SingletonBehaviour<LeaderboardData>.Instance != null &&
            SingletonBehaviour<LeaderboardData>.Instance.IsInitialized();
		}
    }

    private void highlightButton(Button button)
    {
        // Passing null clears the selection marker on all four buttons.
        setButtonHighlight(SpinnerButton, SpinnerButton == button);
        setButtonHighlight(MapButton, MapButton == button);
        setButtonHighlight(LeaderboardButton, LeaderboardButton == button);
        setButtonHighlight(MainMenuButton, MainMenuButton == button);
    }


    private void setButtonHighlight(Button button, bool highlighted)
    {
        // Each button needs a direct child named "selection".
        button.transform.FindChild("selection").gameObject.SetActive(highlighted);
    }

    public void EnableMapButton()
    {
        MapButton.interactable = true;
    }

    /// <summary>
    /// The spinner button is enabled and white only while progress has flag 256 set; otherwise it
    /// is disabled and gray.
    /// </summary>
    internal void tutorialRefresh()
    {
        if (GameProgress.Current.IsFlagSet(256L))
        {
            SpinnerButton.interactable = true;
            ChangeColor(SpinnerButton, Color.white);
        }
        else
        {
            SpinnerButton.interactable = false;
            ChangeColor(SpinnerButton, Color.gray);
        }
        updateLeaderboardAccess();
    }

    private void updateLeaderboardAccess()
    {
        if (isLeaderboardAccessible())
        {
            LeaderboardButton.interactable = true;
            ChangeColor(LeaderboardButton, Color.white);
        }
        else
        {
            LeaderboardButton.interactable = false;
            ChangeColor(LeaderboardButton, Color.gray);
        }
    }

    internal void ChangeColor(Button button, Color color)
    {
        // Tints every Image under the button, including the button's own image.
        foreach (var item in button.GetComponentsInChildren<Image>())
        {
            item.color = color;
        }
    }

    public void ShowMapView()
    {
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_button_map");
		// A second press while already on the map backs out one level: it closes market info if
		// open, otherwise it zooms back.
		if (SelectedTab == TopBar.TabType.Map && MapView != null) {
			if (MapView.GetComponentInChildren<WorldMap>().IsMarketInfoVisible) {
				MapView.GetComponentInChildren<WorldMap>().HideMarketInfo();
			} else {
				MapView.GetComponentInChildren<WorldMap>().ZoomBack();
			}
		} else {
			HideAll();
			TopPanel.SetActive(true);
			SingletonBehaviour<TaskOverlay>.Instance.gameObject.SetActive(true);
			MapButton.interactable = true;
			if (MapView != null) {
				MapView.ShowUI();
			} else if (Spinner != null) {
				Spinner.ShowUI();
			}
			SelectedTab = TopBar.TabType.Map;
			SingletonBehaviour<Audio>.Instance.Event("ambiences/amb_market");

			highlightButton(MapButton);
		}
    }

    public void ShowSpinner()
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_button_spinner");

        // Without flag 256 nothing changes apart from the button sound.
        if (GameProgress.Current.IsFlagSet(256L))
        {
            TopPanel.SetActive(true);
            SingletonBehaviour<TaskOverlay>.Instance.gameObject.SetActive(true);
            HideAll();
            Spinner.ShowUI();

            // Disabled so the open tab cannot be pressed again; HideAll re-enables it when another
            // tab opens.
            SpinnerButton.interactable = false;
            SelectedTab = TopBar.TabType.Spinner;
            SingletonBehaviour<Audio>.Instance.Event("ambiences/amb_spinner");
            highlightButton(SpinnerButton);
        }
    }

    public void ShowLeaderboard()
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_button_leaderboard");

        HideAll();
        updateNeighborRankings();
        TopPanel.SetActive(true);
        // Unlike the map and spinner, the task overlay is hidden while the leaderboard is open.
        SingletonBehaviour<TaskOverlay>.Instance.gameObject.SetActive(false);
        Leaderboard.ShowUI();

        LeaderboardButton.interactable = false;
        SelectedTab = TopBar.TabType.League;
        SingletonBehaviour<Audio>.Instance.Event("ambiences/amb_leaderboard");
        GameProgress.OnViewLeaderboard.Invoke();
        highlightButton(LeaderboardButton);
    }

    private void updateNeighborRankings()
    {
    }

    /// <summary>
    /// TopPanel, the task overlay and the button highlights are left as they were.
    /// </summary>
    public void ShowPerks()
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_button_perks");

        HideAll();
        Perks.ShowUI();

        // ResetButtons enables it again when another tab opens.
        PerksButton.interactable = false;
        SelectedTab = TopBar.TabType.Perks;
        SingletonBehaviour<Audio>.Instance.Event("ambiences/amb_market");
    }

    /// <summary>
    /// HideAll is not called, so the current view stays underneath; Menu is stored so a later
    /// HideAll can close it.
    /// </summary>
    public void ShowMainMenu()
    {
        ResetButtons();
        Menu = SingletonPersistentBehaviour<PopupFactory>.Instance.ShowMainMenuView();
        SingletonBehaviour<TaskOverlay>.Instance.gameObject.SetActive(false);
        TopPanel.SetActive(false);
        MainMenuButton.interactable = false;
        SelectedTab = TopBar.TabType.MainMenu;
        highlightButton(MainMenuButton);
    }

    public void ShowIapShop()
    {
        SingletonPersistentBehaviour<PopupFactory>.Instance.ShowIapShop();
    }
    public Vector3 MoneyScreenCoordinates()
    {
        // Projects the cash text's pivot through TopBarCamera to get screen pixels.
        var trans=CashText.transform.TransformPoint(Vector3.zero); //local -> world
        return TopBarCamera.WorldToScreenPoint(trans);
    }

    public Vector3 IconScreenPosition(IconType iconType)
    {
        // Starts as the cash placement, so any icon type not listed below resolves to the cash
        // position.
        RectTransform iconPlacement = CashIconPlacement;

        switch (iconType)
        {
            case IconType.Cash:
                iconPlacement = CashIconPlacement;
                break;
            case IconType.Customer:
                iconPlacement = CustomerIconPlacement;
                break;
            case IconType.Earnings:
                iconPlacement = EarningsIconPlacement;
                break;
            case IconType.HardCurrency:
                iconPlacement = HardCurrencyIconPlacement;
                break;
            case IconType.Spins:
                iconPlacement = SpinnerIconPlacement;
                break;
            case IconType.BoxingGlove:
                iconPlacement = BoxinGloveIconPlacement;
                break;
        }

        return TopBarCamera.WorldToScreenPoint(iconPlacement.position);
    }
}
