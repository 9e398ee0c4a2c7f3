/*
 * Carries out tutorial steps on the client. A TutorialModel decides which step runs, and this
 * component answers its queries and commands by opening dialogue overlays, popups and guide
 * fingers, and by switching top-bar tabs and map zoom. Update drives everything: once game
 * progress has finished initializing, it either checks the running step's deactivation triggers or
 * starts the next step, and it pauses while the spinner tab is spinning. Events such as a finished
 * spin or a collected map drop are latched into flags that HasEventOccurred reports and ClearState
 * resets between steps.
 */
using UnityEngine;
using SYRIVO.GameShared;

public class ClientViewState : SingletonBehaviour<ClientViewState>, IViewState {

    public TutorialModel TutorialModel { get; set; }

    /// <summary>
    /// Dialogue prefabs, looked up by GameObject name in GetDialog; ShowOverlay instantiates copies
    /// of them.
    /// </summary>
    public TutorialDialogue[] Dialogues;
    public TutorialGuideFinger TutorialGuideFinger;
    public NameQuestionPopup NameQuestionPopup;
    
    // References to active dialogues etc.
    private TutorialDialogue m_currentDialogue;    
    private TutorialGuideFinger m_guideFinger;
    private NameQuestionPopup m_nameQuestionPopup;

    /// <summary>
    /// Latched true by Spinner.OnRewardingFinished and cleared only by Reset and ClearState, so one
    /// spin stays reported until a reset.
    /// </summary>
    private bool m_spinFinished = false;
    /// <summary>
    /// Stays false until game progress has initialized, so Update does nothing before the tutorial
    /// is resumed.
    /// </summary>
    private bool m_running = false;
    private bool m_mapDropCollected = false;
    /// <summary>
    /// Guards MapDropCollected so each step registers a single collect callback until ClearState
    /// resets this flag.
    /// </summary>
    private bool m_mapDropListenerEnabled = false;

    void Awake() {
        // A main scene loaded after the economy (from the splash, or reloaded) joins its engine here.
        if (Economy.Engine != null) Economy.JoinViewState(this);
    }

    void OnEnable() {
        Spinner.OnRewardingFinished += SpinnerFinished;
        // The callback runs after initialization completes, so TutorialModel must be assigned by
        // then for ResumeTutorial to work.
        SingletonPersistentBehaviour<GameProgress>.Instance.AddInitializationCompleteListener(() => {
            m_running = true;
            TutorialModel.ResumeTutorial();
            SingletonBehaviour<TopBar>.Instance.tutorialRefresh();
        });
    }

    void OnDisable() {
        Spinner.OnRewardingFinished -= SpinnerFinished;
    }

    /// <summary>
    /// Linear search returning the first prefab whose name matches exactly, or null when none does.
    /// </summary>
    private TutorialDialogue GetDialog(string name) {
        foreach (var dialog in Dialogues) {
            if (dialog.name == name) {
                return dialog;
            }
        }
        return null;
    }

    // Use to stop tutorial without destroying the tutorial object
    public void Reset() {
        if (m_currentDialogue != null) {
            Destroy(m_currentDialogue.gameObject);
        }

        if (m_guideFinger != null) {
            Destroy(m_guideFinger.gameObject);
        }

        m_spinFinished = false;
    }

    /// <summary>
    /// Clearing the reference in the close callback ends the wait seen by Update, and the step is
    /// then exited.
    /// </summary>
    public void NamePopup(string configValue) {
        m_nameQuestionPopup = Instantiate(NameQuestionPopup);
        m_nameQuestionPopup.SetText(configValue);
        m_nameQuestionPopup.SetCloseCallback(() => {
            m_nameQuestionPopup = null;
            TutorialModel.OnStepExit();
        });
    }

    public void AvatarPopup()
    {
        SingletonPersistentBehaviour<PopupFactory>.Instance.ShowAvatarSelectionPopup();
    }

    void Update() {
        if (TutorialModel != null && m_running) {
            // Only evaluate step when we're not spinning
            if (SingletonBehaviour<TopBar>.Instance.SelectedTab != TopBar.TabType.Spinner || !SingletonBehaviour<Spinner>.Instance.IsSpinning) {
                if (TutorialModel.IsStepRunning) {
                    // EvaluateDeactivationTriggers receives true only when neither a dialogue nor
                    // the name popup is open.
                    var awaitingClientAction = m_currentDialogue != null || m_nameQuestionPopup != null; 
                    TutorialModel.EvaluateDeactivationTriggers(!awaitingClientAction);
                } else if (!TutorialModel.IsTutorialComplete()) {
                    var stepStarted = TutorialModel.StartNextTutorialStep();
                    if(stepStarted)
                        SingletonBehaviour<TopBar>.Instance.tutorialRefresh();
                    // Only reachable on the frame that finishes the last step. On the next frame
                    // IsTutorialComplete blocks this branch, so the event is sent once per run.
                    if (TutorialModel.IsTutorialComplete()) {
                        BTAdjust.SendEvent("YOUR_ADJUST_EVENT_TOKEN"); // Tutorial ready  
                    }
                }
            }
        }
    }

    private void SpinnerFinished() {
        m_spinFinished = true;
    }

#region IViewState Implementation

    public void SetEngine(Engine engine)
    {
        // Not needed for client
    }
    
    /// <summary>
    /// Resets only the per-step event flags; the running state and any open dialogue are left
    /// unchanged.
    /// </summary>
    public void ClearState()
    {
        m_spinFinished = false;
        m_mapDropCollected = false;
        m_mapDropListenerEnabled = false;
    }

    public bool CanVerifyViews()
    {
        return true;
    }

    /// <summary>
    /// "Map" accepts any zoom while market info is hidden, so whenever "Region" holds, "Map" holds
    /// too. An unknown name logs an error and yields false.
    /// </summary>
    public bool IsCurrentView(string viewName)
    {
        switch (viewName)
        {
            case "Region":
                return SingletonBehaviour<TopBar>.Instance.SelectedTab == TopBar.TabType.Map
                    && !SingletonBehaviour<WorldMap>.Instance.IsMarketInfoVisible &&
                    SingletonBehaviour<WorldMap>.Instance.Zoom == WorldMap.ZoomLevel.Region;
            case "Market":
                return SingletonBehaviour<TopBar>.Instance.SelectedTab == TopBar.TabType.Map
                    && SingletonBehaviour<WorldMap>.Instance.IsMarketInfoVisible;
            case "Map":
                return SingletonBehaviour<TopBar>.Instance.SelectedTab == TopBar.TabType.Map
                    && !SingletonBehaviour<WorldMap>.Instance.IsMarketInfoVisible;
            case "Spinner":
                return SingletonBehaviour<TopBar>.Instance.SelectedTab == TopBar.TabType.Spinner;
            case "LevelUp":
                return SingletonPersistentBehaviour<PopupFactory>.Instance.LevelUpPopupInstance != null;
            default:
                Debug.LogError("Unsupported view name in tutorial: " + viewName);
                break;
        }

        return false;
    }

    /// <summary>
    /// Unlike IsCurrentView, an unknown name here throws instead of logging.
    /// </summary>
    public void ShowView(string name)
    {
        switch (name)
        {
            case "Map":
                SingletonBehaviour<TopBar>.Instance.ShowMapView();
                break;
            case "Spinner":
                SingletonBehaviour<TopBar>.Instance.ShowSpinner();
                break;
            case "Leaderboard":
                SingletonBehaviour<TopBar>.Instance.ShowLeaderboard();
                break;
            default:
                throw new System.Exception("No support for view " + name);
        }
    }

    public void MapZoomTo(string target)
    {
        switch (target)
        {
            case "Home":
                // The first of the player's markets is treated as home; its code keys the
                // WorldMap's market objects.
                GameObject homeMarket = SingletonBehaviour<WorldMap>.Instance.MarketObjects[Economy.Model.Player.Markets[0].Code];
                Vector3 homeMarketPosition = homeMarket.transform.position;
                float zPos = SingletonBehaviour<WorldMap>.Instance.WorldCamera.transform.position.z;
                // Converts the market's world position into the space of the camera's parent. The
                // camera's own z is then kept, so only x and y change for the pan.
                var targetPosition = SingletonBehaviour<WorldMap>.Instance.WorldCamera.transform.parent.InverseTransformPoint(homeMarketPosition);
                targetPosition.z = zPos;
                MapPanning.ZoomToWorldPosition(WorldMap.ZoomLevel.Region, targetPosition);
                break;

            default:
                Debug.LogError("Unsupported zoom target: " + target);
                break;
        }
    }

    /// <summary>
    /// If the overlay already shown has the requested name, nothing happens; any other overlay is
    /// destroyed before the new one is created.
    /// </summary>
    public void ShowOverlay(string view)
    {
        // If asked to show the same thing
        if (m_currentDialogue != null) {
            if (m_currentDialogue.name == view) {
                return;
            } else {
                Destroy(m_currentDialogue.gameObject);
                m_currentDialogue = null;
            }
        }

        TutorialDialogue tutorialDialog = GetDialog(view);
        if (tutorialDialog == null) {
            Debug.LogError("Tutorial view not found: " + view);
            return;
        }

        m_currentDialogue = Instantiate<TutorialDialogue>(tutorialDialog);

        // Without the rename the instance would be named "TutorialWithAssistant(Clone)", and the
        // same-name check in ShowOverlay would never match it.
        m_currentDialogue.name = view; // get rid of clone
    }

    public void CloseOverlay()
    {
        if (m_currentDialogue != null) {
            Destroy(m_currentDialogue.gameObject);
            // Nulled at once rather than waiting for Destroy, so Update sees no pending dialogue
            // in this same frame.
            m_currentDialogue = null;
        }
    }

    public void SetHighlight(string objectName)
    {
        m_currentDialogue.SetHighlight(objectName);
    }

    public void SetText(string textKey, string textValue)
    {
        if (m_currentDialogue == null) {
            ShowOverlay("TutorialWithAssistant");
        }
        // The dialogue is given OnStepExit as its callback, so the step is left when the dialogue
        // reports back.
        m_currentDialogue.Show(textValue, TutorialModel.OnStepExit);
    }

    public void HideText()
    {
        m_currentDialogue.HideText();
    }

    /// <summary>
    /// The four named targets pick a map or market finger; any other value is passed on as a
    /// top-bar menu button name.
    /// </summary>
    public void ShowGuideFinger(string value)
    {
		if (value == "Home") {
            SingletonBehaviour<WorldMapGuideFinger>.Instance.ShowOnMarketToken(
                GameProgress.Current.Markets[0].Code);
        } else if (value == "MarketClose") {
            SingletonBehaviour<MarketViewGuideFinger>.Instance.ShowOnCloseButton();
        } else if (value == "MapDrop") {
            SingletonBehaviour<WorldMapGuideFinger>.Instance.ShowOnMapDrop();
        } else if (value == "BusinessInfo") {
            SingletonBehaviour<MarketViewGuideFinger>.Instance.ShowOnBusinessInfo();
        } else {
            SingletonBehaviour<TopBarGuideFinger>.Instance.ShowOnMenuButton(value);
        }
    }

    public void HideGuideFinger()
    {
        SingletonBehaviour<TopBarGuideFinger>.Instance.HideFinger();
        SingletonBehaviour<WorldMapGuideFinger>.Instance.HideFinger();

		// Only the market-view finger is null-checked here; the other two singletons are used
		// directly.
		if (SingletonBehaviour<MarketViewGuideFinger>.Instance != null) {
			SingletonBehaviour<MarketViewGuideFinger>.Instance.HideFinger();
		}
    }

    public void Spin(string sector)
    {
        if (IsCurrentView("Spinner"))
        {
            SingletonBehaviour<Spinner>.Instance.Spin();
        }
        else
        {
            Debug.LogError("Spinner screen is not active while trying to spin!");
        }
    }
    

    public bool SpinFinished()
    {
        // Off the spinner tab this yields false even when a spin finished earlier, and the flag
        // stays set.
        if (IsCurrentView("Spinner"))
        {
            return m_spinFinished;
        }
        else
        {
            Debug.LogWarning("Spinner screen is not active while trying to get SpinFinished()!");
            return false;
        }
    }

    private bool MapDropCollected()
    {
        // One collect listener per step; ClearState lets the next step add its own.
        if (!m_mapDropListenerEnabled) {
            m_mapDropListenerEnabled = true;
            SingletonBehaviour<MapDropHandler>.Instance.OnCollect(() => {
                m_mapDropCollected = true;
            });
        }
        // On the poll that registers the callback this normally yields false; it becomes true once
        // the handler reports a collection.
        return m_mapDropCollected;
    }

    public bool HasEventOccurred(string eventType)
    {
        switch (eventType)
        {
            case "SpinFinished":
                return SpinFinished();
            case "MapDropCollected":
                return MapDropCollected();
            default:
                Debug.LogError("Unsupported tutorial event type " + eventType);
                break;
        }

        return false;
    }

    public void SetTaskDialogText(string text)
    {
        SingletonBehaviour<TaskOverlay>.Instance.SetDialogText(text);
    }

    public void UpdateMapDrops()
    {
        SingletonBehaviour<MapDropHandler>.Instance.UpdateMapDrops();
        // Each call adds another collect callback, which hides the map guide finger once a drop is
        // collected.
        SingletonBehaviour<MapDropHandler>.Instance.OnCollect(() => {
            SingletonBehaviour<WorldMapGuideFinger>.Instance.HideFinger();
        });
    }

#endregion
}
