/*
 * Keeps a panel of task entries in step with the running tasks, polling once a second to add an
 * entry for each new task and to update a badge with the entry count while the panel is closed.
 * Tasks come from the economy engine, or from a test list with a reward map when TestMode is set.
 * ShowDetails and HideDetails record whether the last change was manual or automatic. An automatic
 * change applies only over the opposite automatic state, so a panel the player opened or closed
 * stays that way, except that a completed task forces it open. A second coroutine runs ten times a
 * second to reopen on completed tasks and to close when the top bar switches tab.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using SYRIVO.GameShared;

using DG.Tweening;

using TMPro;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Random = UnityEngine.Random;


public class TaskOverlay : SingletonBehaviour<TaskOverlay>
{
    public Image HeadIcon;
    public Sprite TutorialTaskIcon;
    public Sprite NormalTaskIcon;
    public GameObject TaskPanelDetails;
    public GameObject DailyHardTimer;
    public GameObject TaskContainer;
    public GameObject Badge;
    public TextMeshProUGUI BadgeText;

    public bool IsDetailPanelVisible => m_detailsVisible;

    public Camera Camera;
    public GameObject Dialog;
    
    public bool TestMode;

    public List<TaskDetails> m_tasks;
    public TextMeshProUGUI OkDialogText;
    public TextMeshProUGUI OkDialogButtonText;
    public Button OkDialogButton;
    public GameObject OkDialog;
    
    /// <summary>
    /// This and m_textDialogVisible count as panel content even with no tasks.
    /// </summary>
    private bool m_okDialogShown;
    /// <summary>
    /// Set once initialization has run, so OnEnable restarts the task poll that deactivating the
    /// game object stopped.
    /// </summary>
    private bool m_startMonitoring;
    /// <summary>
    /// Recomputed on each poll; ToggleDetails refuses to open the panel while it is false.
    /// </summary>
    private bool m_taskTrackerHasContent;
    private List<ITaskTracker> m_testTrackers;
    private Dictionary<string, RewardConfigurationRow> m_testRewards;
    private bool m_textDialogVisible;
    
    [SerializeField]
    private TopBar.ViewType m_lastSelectedTab;
    private bool m_detailsVisible = true;

    /// <summary>
    /// Starts as AutomaticOpen, the enum's first value, so an automatic HideDetails is accepted
    /// before any ShowDetails.
    /// </summary>
    private OverlayStatus m_overlayStatus;
    
    private enum OverlayStatus
    {
        AutomaticOpen,
        ManualOpen,
        AutomaticClose,
        ManualClose
    }


    private void Start()
    {
        if (GameProgress.Instance != null)
        {
            GameProgress.Instance.AddInitializationCompleteListener(InitializeTaskDetails);
        }
        else
        {
            // For testing task overlay we don't wait for the game progress to load
            InitializeTaskDetails();
        }
    }


    public void ResetTaskDetails()
    {
        // Calls Destroy on the first entry until none remain, so the loop ends only if that call
        // takes the entry out of m_tasks.
        while (m_tasks.Count > 0)
        {
            m_tasks[0].Destroy();
        }
    }
    
    
    public void InitializeTaskDetails()
    {
        CreateTaskDetailsTrackers();
        m_startMonitoring = true;
        // Start closed
        ShowDetails(false);
        StartCoroutine(MonitorNewTasks());
    }


    /// <summary>
    /// Only read in TestMode; the map needs a row for every task's reward key, since
    /// GetRewardForTask indexes it directly and a missing key throws.
    /// </summary>
    public void SetTestTaskList(List<ITaskTracker> trackers, Dictionary<string, RewardConfigurationRow> rewards)
    {
        m_testTrackers = trackers;
        m_testRewards = rewards;
    }
    
    
    /// <summary>
    /// Null outside test mode when the economy has no task list; its callers treat that as no
    /// tasks.
    /// </summary>
    private List<ITaskTracker> GetRunningTasks()
    {
        if (TestMode)
        {
            // Created on first use so test mode always returns a list.
            if (m_testTrackers == null)
                m_testTrackers = new List<ITaskTracker>();
            return m_testTrackers;
        }
        else if (Economy.Engine.Tasks != null)
        {
            return Economy.Engine.Tasks.RunningTasks;
        }

        return null;
    }
    
    
    private RewardConfigurationRow GetRewardForTask(ITaskTracker task)
    {
        if (TestMode)
        {
            return m_testRewards[task.Config.Reward];
        }
        return Economy.Engine.Configuration.RewardConfiguration.FindReward(task.Config.Reward);
    }


    private void CreateTaskDetailsTrackers()
    {
        bool taskChanged = false;
        bool scheduledHardTaskPresent = false;
        bool scheduledEasyTaskPresent = false;
        var tasks = GetRunningTasks() ?? new List<ITaskTracker>();
        m_taskTrackerHasContent = false;

        foreach (var task in tasks)
        {
            bool taskShown = false;

            if(task.Config.Category == TaskCategory.ScheduledHard)
                scheduledHardTaskPresent = true;

            if(task.Config.Category == TaskCategory.ScheduledEasy)
                scheduledEasyTaskPresent = true;

            // Drops entries whose objects were destroyed, which compare equal to null; walking
            // backwards keeps the remaining indices valid while removing.
            for (int i = m_tasks.Count - 1; i >= 0; i--)
            {
                var taskDetails = m_tasks[i];
                if (taskDetails == null)
                {
                    m_tasks.RemoveAt(i);
                }
            }
            
            // Matches by config Id, so a task whose Id already has an entry gets no second one;
            // entries of tasks that stopped running are not removed here.
            foreach (var taskInfo in m_tasks)
            {
                bool isDestroyed = taskInfo == null;
                if (!isDestroyed && taskInfo.Task.Config.Id == task.Config.Id)
                {
                    taskShown = true;
                    break;
                }
            }
            
            if (!taskShown)
            {
                var taskObject = Instantiate(TaskContainer);
                // The copy of the inactive template is inactive until it is parented below.
                var details = taskObject.GetComponentInChildren<TaskDetails>(true);
                var reward = GetRewardForTask(task);
                
                details.SetTask(task, reward);
                m_tasks.Add(details);
                
                // Passing false keeps the copy's local layout relative to the panel.
                taskObject.transform.SetParent(TaskPanelDetails.transform, false);
                taskObject.SetActive(true);
                taskChanged = true;
            }
        }

        // Each category's timer applies only when no task of it runs and, outside test mode,
        // InitialTaskComplete is set; one object shows both.
        bool showDailyHardTimer = !scheduledHardTaskPresent && (TestMode || GameProgress.Current.IsFlagSet(PlayerFlags.InitialTaskComplete));
        bool showDailyEasyTimer = !scheduledEasyTaskPresent && (TestMode || GameProgress.Current.IsFlagSet(PlayerFlags.InitialTaskComplete));
        DailyHardTimer.SetActive(showDailyHardTimer || showDailyEasyTimer);
        if (m_tasks.Count > 0 || showDailyHardTimer || showDailyEasyTimer || m_okDialogShown || m_textDialogVisible)
        {
            m_taskTrackerHasContent = true;
            if (taskChanged)
            {
                // Only auto open if we have gotten new content
                ShowDetails(true);
            }
        }
        else
        {
            // Takes effect only if the panel was opened automatically.
            HideDetails(false);
        }
    }
    
    
    private void OnEnable()
    {
        // The template stays hidden and serves only as the source for copies.
        TaskContainer.SetActive(false);
        // Passes test mode on to the timer text so it shows the test countdowns.
        DailyHardTimer.GetComponentInChildren<TaskWaitTime>(true).TestMode = TestMode;
        DailyHardTimer.SetActive(false);

        // Only the children after the first four are removed
        for (int i = 4; i < TaskPanelDetails.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink while
            // this loop runs.
            Destroy(TaskPanelDetails.transform.GetChild(i).gameObject);
        }

        // On the first enable, which precedes Start, this is false; InitializeTaskDetails starts
        // the poll itself then.
        if (m_startMonitoring)
        {
            StartCoroutine(MonitorNewTasks());
        }

        OkDialog.SetActive(false);
        Dialog.SetActive(false);
        // Starts on every enable; UpdateVisibility does nothing until game progress is
        // initialized.
        StartCoroutine(TaskOverlayVisibilityUpdater());
    }
    
    
    private IEnumerator MonitorNewTasks()
    {
        while (true)
        {
            // Waits before the first pass, since InitializeTaskDetails has just built the entries.
            yield return new WaitForSeconds(1f);
            CreateTaskDetailsTrackers();
            UpdateBadge();
        }
        // ReSharper disable once IteratorNeverReturns
    }


    private void UpdateBadge()
    {
        // Only dislay the badge if the TaskPanel is not showing and we have tasks
        if(!m_detailsVisible && m_tasks.Count > 0)
        {
            Badge.SetActive(true);
            BadgeText.text = m_tasks.Count.ToString();
        }
        else
        {
            Badge.SetActive(false);
        }

        // The tutorial icon shows until InitialTaskComplete is set and again whenever a tutorial
        // task is running.
        HeadIcon.sprite = GameProgress.Current.IsFlagSet(PlayerFlags.InitialTaskComplete) && !IsTutorialTaskActive() ? NormalTaskIcon : TutorialTaskIcon;
    }


    private bool IsTutorialTaskActive()
    {
        var tasks = GetRunningTasks();
        if(tasks == null)
            return false;

        foreach (var task in tasks)
        {
            if(task.Config.Category == TaskCategory.Tutorial)
                return true;
        }

        return false;
    }
    
    
    private IEnumerator TaskOverlayVisibilityUpdater()
    {
        while (true)
        {
            UpdateVisibility();
            yield return new WaitForSeconds(0.1f);
        }
        // ReSharper disable once IteratorNeverReturns
    }

        
    private void UpdateVisibility()
    {
        if (GameProgress.Instance == null || !GameProgress.Instance.IsInitialized)
            return;

        // Nothing opens or closes while the UI event handler locks task completion.
        if (UIEventHandler.Instance.IsTaskCompletionLocked())
            return;
        
        if (!IsDetailPanelVisible)
        {
            if (CompletedTaskExists())
            {
                
                // A completed task reopens even a manually closed panel: the status becomes
                // AutomaticClose first so ShowDetails(false) accepts it.
                if (m_overlayStatus == OverlayStatus.ManualClose || m_overlayStatus == OverlayStatus.AutomaticClose)
                {
                    m_overlayStatus = OverlayStatus.AutomaticClose;
                    // When we detect a completed task, we can open task overlay regardless the current tab
                    // That logically means we shouldn't close it again, when the tab is the same as last time.
                    // So we reset the last known tab field here:
                    m_lastSelectedTab = TopBar.ViewType.None;
                    ShowDetails(false);
                }
            }
        }
        else
        {
            // Hide when another tab is opened
            if (TopBar.Instance.GetCurrentViewType() != m_lastSelectedTab && !CompletedTaskExists())
            {
                m_lastSelectedTab = TopBar.Instance.GetCurrentViewType();
                if (!IsTutorialTaskActive())
                {
                    HideDetails(true);
                }
            }
        }
    }
    
    
    private bool CompletedTaskExists()
    {
        for (int i = 0; i < m_tasks.Count; i++)
        {
            if (m_tasks[i].IsComplete)
                return true;
        }
        
        return false;
    }
    
    
    /// <summary>
    /// Hides the dialog five seconds later through a DOTween callback; a second call inside that
    /// time adds another timer, and the first to fire hides the dialog.
    /// </summary>
    public void SetDialogText(string text)
    {
        Dialog.gameObject.SetActive(true);
        Dialog.GetComponentInChildren<TextMeshProUGUI>().text = text;
        m_textDialogVisible = true;
        var sequence = DOTween.Sequence();
        sequence.InsertCallback(5f, delegate
        {
            Dialog.gameObject.SetActive(false);
            m_textDialogVisible = false;
        });
    }
    
    
    /// <summary>
    /// Matches by reference and returns right after Remove, so the foreach never continues over the
    /// changed list.
    /// </summary>
    public void RemoveTaskTracker(ITaskTracker tracker)
    {
        foreach (var task in m_tasks)
        {
            if (task.Task == tracker)
            {
                m_tasks.Remove(task);
                return;
            }
        }
    }
    
    
    public void ToggleDetails()
    {
        if (m_detailsVisible)
        {
            HideDetails(true);
        }
        else
        {
            // Closing always works, but opening needs content from the last refresh.
            if (!m_taskTrackerHasContent)
            {
                return;
            }
            ShowDetails(true);
        }
    }
    
    
    public void HideAfter(bool manual, float seconds)
    {
        // The delay runs as a coroutine on this component, so deactivating the object first
        // cancels the hide.
        StartCoroutine(DelayedHider(manual, seconds));
    }
    
    
    private IEnumerator DelayedHider(bool manual, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        HideDetails(manual);
    }
    
    
    public void HideDetails(bool manual)
    {
        // After a manual open, HideDetails(false) returns without change; an automatic close only
        // undoes an automatic open.
        if (!manual && m_overlayStatus != OverlayStatus.AutomaticOpen)
        {
            return;
        }
        m_overlayStatus = manual ? (OverlayStatus.ManualClose) : (OverlayStatus.AutomaticClose);
        TaskPanelDetails.SetActive(false);
        m_detailsVisible = false;
        UpdateBadge();
    }
    
    
    public void ShowDetails(bool manual)
    {
        // A refused automatic open still refreshes the badge.
        if (!manual && m_overlayStatus != OverlayStatus.AutomaticClose)
        {
            UpdateBadge();
            return;
        }
        m_overlayStatus = manual ? (OverlayStatus.ManualOpen) : (OverlayStatus.AutomaticOpen);
        TaskPanelDetails.SetActive(true);
        Badge.SetActive(false);
        m_detailsVisible = true;
    }
    
    
    public void ShowOkButton(string dialogText, string buttonText, Action action)
    {
        OkDialogText.text = dialogText;
        OkDialogButtonText.text = buttonText;
        OkDialogButton.gameObject.SetActive(true);
        // Clears earlier listeners so a click runs only the latest action.
        OkDialogButton.onClick.RemoveAllListeners();
        OkDialogButton.onClick.AddListener(() =>
        {
            // The dialog is cleared before the action runs, so the action can call ShowOkButton
            // again to show a new one.
            m_okDialogShown = false;
            OkDialog.SetActive(false);
            action();
        });
        OkDialog.SetActive(true);
        m_okDialogShown = true;
    }


    public void HideOkButton()
    {
        m_okDialogShown = false;
        OkDialog.SetActive(false);
    }
}
