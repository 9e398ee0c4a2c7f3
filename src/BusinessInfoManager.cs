/*
 * Resolves which business a UI object stands for and gives its model data to BusinessUIComponent
 * children. The key comes from BusinessKey or from the parent MarketInfoManager's market code plus
 * the object's position among sibling managers. Setup runs lazily on the first read of Data, Area
 * or Business.
 */
using SYRIVO.GameShared;
using UnityEngine;

public class BusinessInfoManager : MonoBehaviour
{
    public bool GetMarketCodeFromParents = true;
    public bool AutomaticBusinessKey = true;

    public int BusinessKey = 0;
    public int MarketCode { get { return Key.Market(BusinessKey); } }
    public int BusinessIndex { get { return Key.Business(BusinessKey); } }
    public string BusinessName { get { return Economy.Model.GetBusiness(BusinessKey).Name; } }

    private bool m_initialized = false;

    BusinessData m_data;
    public BusinessData Data
    {
        get { Setup(); return m_data; }
        private set { m_data = value; }
    }

    Area m_area;
    public Area Area
    {
        get { Setup(); return m_area; }
        private set { m_area = value; }
    }

    Business m_business;
    public Business Business
    {
        get { Setup(); return m_business; }
        private set { m_business = value; }
    }

    private void Setup()
    {
        if (!m_initialized)
        { 
            // With no market code in BusinessKey and parent lookup off, nothing is resolved and
            // the properties stay null.
            if (MarketCode != 0 || GetMarketCodeFromParents)
            {
                int marketCode = Key.Market(BusinessKey);
                if (GetMarketCodeFromParents)
                {
                    var managerInParent = GetComponentInParent<MarketInfoManager>();
                    marketCode = managerInParent.MarketCode;
                }

                if (AutomaticBusinessKey)
                {
                    var ownIndex = 0;
                    // Counts managers among earlier siblings, so the index follows hierarchy
                    // order. Example: siblings A (manager), B (none), C (manager), then this
                    // object give index 2.
                    foreach (Transform sibling in transform.parent.transform)
                    {
                        if (sibling == transform)
                        {
                            break;
                        }

                        if (sibling.GetComponent<BusinessInfoManager>() != null)
                        {
                            ownIndex++;
                        }
                    }

                    SetBusiness(Key.Create(marketCode, ownIndex));
                }
                else
                {
                    SetBusiness(Key.Create(marketCode, Key.Business(BusinessKey)));
                }
            }
        }
    }

    public void SetBusiness(int key)
    {
        // Set first because reading Data below goes through Setup. Set later, Setup would call
        // SetBusiness again without end.
        m_initialized = true;
        BusinessKey = key;

        Area = Economy.Model.GetAreaWithKey(key);
        Business = Economy.Model.GetBusiness(key);
        Data = Economy.Model.GetBusinessData(key);

        if (Data != null)
        {
            RefreshBusinessData(Data);
        }
    }

    void RefreshBusinessData(BusinessData bd)
    {
        // Purchase events arrive for every business, so only the matching key replaces Data.
        if (bd.Key == BusinessKey)
        {
            Data = bd;
        }
    }

    private void OnEnable()
    {
        // Forces the next property read to resolve the key again.
        m_initialized = false;
        GameProgress.OnPurchaseBusiness += RefreshBusinessData;
    }

    private void OnDisable()
    {
        GameProgress.OnPurchaseBusiness -= RefreshBusinessData;
    }

    private void Start()
    {
        SingletonPersistentBehaviour<GameProgress>.Instance.AddInitializationCompleteListener(() =>
        {
            // Resolves eagerly after game progress initializes, but only when BusinessKey already
            // holds a market code.
            if (MarketCode != 0)
            {
                Setup();
            }
        });
    }
}
