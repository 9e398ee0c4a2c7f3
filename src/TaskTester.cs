/*
 * Drives the task overlay in test mode with one fake task. TestTaskTracker completes once Value
 * reaches its X of 10, and TaskTester copies its inspector TaskValue into the tracker every frame.
 * Claiming the reward clears the overlay's list and builds a fresh tracker four seconds later.
 * Each new tracker takes the next id from a shared static counter.
 */
using UnityEngine;
using System.Collections.Generic;
using SYRIVO.GameShared;

public class TestTaskTracker : ITaskTracker
{
    static int m_nextId = 1;

    public int TaskValue;

    public TaskConfiguration Config
    {
        get;
        private set;
    }

    public TestTaskTracker()
    {
       Config = new TaskConfiguration()
       {
           Description = "Test task",
           Id = "" + m_nextId++,
           Reward = "REWARD_1",
           Type = TaskType.Get_X_Customers,
           X = 10,
           Y = 20,
           Category = TaskCategory.ScheduledHard,
       };
    }

    public bool IsComplete()
    {
        // For example, a Value of 9 is incomplete and 10 or more is complete, and GetMaxValue
        // reports the same 10.
        return Value >= Config.X;
    }

    public long Value { get; set; }

    public long GetMaxValue()
    {
        return Config.X;
    }

    public TaskData Data
    {
        get;
        private set;
    }

    public System.Action ClaimCallback;


    public void ClaimReward()
    {        
        ClaimCallback();
    }
}

public class TaskTester : MonoBehaviour
{
    TaskOverlay m_overlay;
    TestTaskTracker m_test;

    public int TaskValue;
    
    void Awake()
    {
        m_overlay = SingletonBehaviour<TaskOverlay>.Instance;

        m_overlay.TestMode = true;

        SetupTasks();
    }

    void SetupTasks()
    {
        m_test = new TestTaskTracker();
        m_test.ClaimCallback = () =>
        {
            m_overlay.SetTestTaskList(null, null);
            // Invoke finds the method by its name, so renaming SetupTasks stops the reset.
            Invoke("SetupTasks", 4f);
        };


        var taskTrackerList = new List<ITaskTracker>();
        taskTrackerList.Add(m_test);

        var rewardConfigLookup = new Dictionary<string, RewardConfigurationRow>();
        var reward = new RewardConfigurationRow() { Name = "REWARD_1", Cash = 1000 * 1000, Customers = 10*1000, HardCurrency = 10, InnovationTokens = 0, Spins = 5 };

        // The reward is keyed under "REWARD_1", the same string as the tracker's Config.Reward.
        rewardConfigLookup[reward.Name] = reward;

        m_overlay.SetTestTaskList(
            taskTrackerList,
            rewardConfigLookup
            );
        m_overlay.InitializeTaskDetails();
    }

    void Update()
    {
        m_test.Value = TaskValue;
    }
}
