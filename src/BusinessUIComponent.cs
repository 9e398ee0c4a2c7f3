/*
 * Base for the business UI widgets. It finds the BusinessInfoManager on the same object or a
 * parent, exposes its Data, Area and Business, and calls the virtual hooks on economy, purchase,
 * upgrade and earnings events. Once game progress reports initialization, each start runs OnStart,
 * OnBusinessUpdate and OnEconomyUpdate in that order.
 */
using SYRIVO.GameShared;
using UnityEngine;

public class BusinessUIComponent : MonoBehaviour
{
    public enum LevelSelection
    {
        CurrentLevel,
        NextLevel,
        NextBoostLevel,
        MinorLevel,
        MajorLevel,
        NextMajorLevel
    }

    public enum TimePeriod
    {
        Cycle,
        Second,
        Minute,
        Hour,
        Day
    }

    public enum DisplayType
    {
        Absolute,
        Delta,
        Percentage
    }

    private BusinessInfoManager m_manager;
    /// <summary>
    /// Looked up once and cached; a null result is looked up again on the next read.
    /// </summary>
    public BusinessInfoManager Manager
    { 
        get 
        {
            if (m_manager == null)
            {
                m_manager = GetComponent<BusinessInfoManager>();

                if (m_manager == null)
                {
                    m_manager = GetComponentInParent<BusinessInfoManager>();
                }
            }

            return m_manager; 
        } 
    }

    /// <summary>
    /// Reading these triggers the manager's lazy setup.
    /// </summary>
    protected BusinessData Data { get { return Manager.Data; } }

    protected Area Area { get { return Manager.Area; } }

    protected Business Business { get { return Manager.Business; } }

    protected virtual void OnBusinessDataUpdate()
    {           
    }

    protected virtual void OnEconomyUpdate()
    {
    }

    private void OnBusinessUpdateWrapper(BusinessData business)
    {
        // A purchase creates data for a business that had none. Re-running SetBusiness for the
        // manager's own key loads that data before the check below.
        if (Data == null && business.Key == Manager.BusinessKey)
        {
            Manager.SetBusiness(Manager.BusinessKey);
            
        }
        // Events for other businesses are ignored; only the object that is this business's current
        // Data passes.
        if (business == Data)
        {
            OnBusinessUpdate();
        }
    }

    protected virtual void OnBusinessUpdate() 
    {
    }

    private bool m_startedOnce = false;

    private void OnEnable()
    {
        GameProgress.OnEconomyUpdate += OnEconomyUpdate;
        GameProgress.OnPurchaseBusiness += OnBusinessUpdateWrapper;
        GameProgress.OnUpgradeBusiness += OnBusinessUpdateWrapper;
        GameProgress.OnRecalculateEarnings += OnBusinessUpdateWrapper;

        // Re-enabling after the first start runs Start again, so the widget redraws once
        // initialization completes.
        if (m_startedOnce)
        {
            this.Start();
        }

    }

    private void OnDisable()
    {
        GameProgress.OnEconomyUpdate -= OnEconomyUpdate;
        GameProgress.OnPurchaseBusiness -= OnBusinessUpdateWrapper;
        GameProgress.OnUpgradeBusiness -= OnBusinessUpdateWrapper;
        GameProgress.OnRecalculateEarnings -= OnBusinessUpdateWrapper;
    }

    private void Start()
    {
        // Tells OnEnable to re-run Start on later enables.
        m_startedOnce = true;

        SingletonPersistentBehaviour<GameProgress>.Instance.AddInitializationCompleteListener(() =>
        {
            OnStart();
            OnBusinessUpdate();
            OnEconomyUpdate();
        });
    }

    protected virtual void OnStart() 
    {
    }
}
