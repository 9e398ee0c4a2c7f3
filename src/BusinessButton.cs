/*
 * Drives a button that either buys a business that has no Data yet or upgrades one that does, and
 * keeps upgrading while the pointer is held. OnEconomyUpdate keeps the button's interactable state
 * and the optional CostValue text colour in step with what the economy model allows. OnClick and
 * the hold timer in Update both go through UpgradeBusiness, which clears m_pointerDown whenever a
 * hold should stop repeating. OnPointerDown arms the hold; OnPointerUp, OnPointerExit and OnClick
 * disarm it.
 */
using UnityEngine;
using UnityEngine.UI;
using SYRIVO.GameShared;
using Flags = SYRIVO.GameShared.PlayerFlags;

[RequireComponent(typeof(Button))]
public class BusinessButton : BusinessUIComponent
{
    /// <summary>
    /// When true, the button stays clickable even when the model refuses the purchase or upgrade,
    /// so the click reaches UpgradeBusiness and can open a hard-currency or not-enough-customers
    /// popup instead.
    /// </summary>
    public bool ActivateWhenNotEnoughCash = false;

    // Pointer down tracking
    // Only used with businesses for now
    bool m_pointerDown;
    float m_downTime;

    // multi-upgrade specific variables
    float m_lastInterval;
    public float MultiUpgradeStartInterval = 3; // time in seconds for update to initially trigger
    public float MultiUpgradeIntervalDecrease = 0.7f; // factor to reduce interval by each upgrade
    public float MultiUpgradeMinInterval = 0.2f; // minimum interval for update to trigger

    protected override void OnEconomyUpdate()
    {
        // This is a not a business which is owned yet, so we need to check if it is purchasable
        if (Data == null)
        {
            if (Economy.Model.CanPurchase(Area, Business))
            {
                GetComponent<Button>().interactable = true;
            }
            else
            {
                GetComponent<Button>().interactable = ActivateWhenNotEnoughCash;
            }

        }
        else if (Economy.Model.CanUpgrade(Data))
        {
            GetComponent<Button>().interactable = true;
            // The CostValue child is optional; when present its text turns white when the upgrade
            // is affordable and red otherwise.
            var costValue = gameObject.transform.Find("CostValue");
            if (costValue != null)
            {
                costValue.GetComponent<TMPro.TextMeshProUGUI>().color = Color.white;
            }
        }
        else
        {
            GetComponent<Button>().interactable = ActivateWhenNotEnoughCash;
            var costValue = gameObject.transform.Find("CostValue");
            if (costValue != null)
            {
                costValue.GetComponent<TMPro.TextMeshProUGUI>().color = Color.red;
            }
        }
    }

    public void OnClick()
    {
        Audio.Instance.Event("ui/general/ui_select");
        // m_pointerDown is cleared after the upgrade, so a completed click also ends any
        // hold-repeat that was running.
        UpgradeBusiness();
        m_pointerDown = false;
    }

    void UpgradeBusiness()
    {
        if (Data == null)
        {
            // Business unlocking
            if (Economy.Model.CanPurchase(Area, Business))
            {
                // The flag and the bonus are read before buying, so the animation callback can
                // tell whether this purchase set the flag or raised the bonus.
                var synergyTutorialShown = GameProgress.Current.IsFlagSet(Flags.StrategicTipGiven);
                var currentStrategicBonusLevel = Economy.Synergies.GetSynergyBonusPercentage(Business.Key);

                Audio.Instance.Event("ui/market/business_unlock");
                var rowAnimator = GetComponentInParent<BusinessRowAnimator>();
                // The purchase itself is deferred until the row animation calls back, so the model
                // changes only when the animation reaches that point.
                rowAnimator.StartAnimation(Economy.Synergies.HasSynergies(Business.Key), () => { 
                    Economy.Model.PurchaseBusiness(Area, Business);

                    // The synergy tutorial starts only when the flag went from unset to set during
                    // this purchase, so it plays at most once.
                    if (!synergyTutorialShown && GameProgress.Current.IsFlagSet(Flags.StrategicTipGiven))
                    {
                        Economy.Engine.Tutorial.StartSequence("FirstBusinessSynergy");
                    }
                    if (Economy.Synergies.GetSynergyBonusPercentage(Business.Key) > currentStrategicBonusLevel)
                    {
                        Audio.Instance.Event("ui/market/ui_business_synergy");
                    }
                });
            }
            else if (Economy.Engine.Player.IsFlagSet(Flags.UseHardCurrency))
            {
                PopupFactory.Instance.ShowUnlockBusinessUpgrade(Area, Business);
            }

            // Purchasing never repeats on hold, whether or not it succeeded.
            m_pointerDown = false;
        }
        else
        {
            // Business upgrading
            if (Economy.Model.CanUpgrade(Data))
            {
                var rowAnimator = GetComponentInParent<BusinessRowAnimator>();
                // The level being reached is Data.Level + 1. Major levels with a row animator
                // apply the upgrade inside the level-up animation callback; every other upgrade is
                // applied at once.
                if (Economy.Model.BusinessLevels.IsMajorUpgrade(Data.Level + 1) && rowAnimator != null)
                {
                    var synergyTutorialShown = GameProgress.Current.IsFlagSet(Flags.StrategicTipGiven);
                    var currentStrategicBonusLevel = Economy.Synergies.GetSynergyBonusPercentage(Data.Key);

                    Audio.Instance.Event("ui/general/ui_levelup");
                    rowAnimator.StartLevelUpAnimation(() =>
                    {
                        Economy.Model.UpgradeBusiness(Data);

                        if (!synergyTutorialShown && GameProgress.Current.IsFlagSet(Flags.StrategicTipGiven))
                        {
                            // The guide finger is pointed at this business before the tutorial
                            // sequence starts.
                            MarketViewGuideFinger.Instance.BusinessIndex = Key.Business(Data.Key);
                            Economy.Engine.Tutorial.StartSequence("FirstBusinessSynergy");
                        }
                        if (Economy.Synergies.GetSynergyBonusPercentage(Data.Key) > currentStrategicBonusLevel)
                        {
                            Audio.Instance.Event("ui/market/ui_business_synergy");
                        }
                    });
                }
                else
                {
                    Audio.Instance.Event("ui/general/ui_upgrade_business");
                    Economy.Model.UpgradeBusiness(Data);

                    // If the upgrade is more that 20% of your cash on hand, stop tracking the pointer
                    var upgradeCost = Economy.Model.UpgradeCashCost(Data);
                    // Example: with 1000 cash the limit is 200. The cost is read after the upgrade
                    // has been applied, so if it comes to 250, the hold stops repeating.
                    if (upgradeCost > (Economy.Model.Player.Cash / 5))
                    {
                        m_pointerDown = false;
                    }
                }
            }
            else
            {
                // An unaffordable upgrade always ends a hold. A major level then shows how many
                // customers are needed; otherwise only players flagged for hard currency are
                // offered to buy the upgrade.
                m_pointerDown = false;
                if (Economy.Model.BusinessLevels.IsMajorUpgrade(Data.Level + 1))
                {
                    var upgradeCost = Economy.Model.UpgradeCustomerCost(Data);
                    PopupFactory.Instance.ShowNotEnoughCustomersPopup(Format.Customers(upgradeCost));
                }
                else if (Economy.Engine.Player.IsFlagSet(Flags.UseHardCurrency))
                {
                    PopupFactory.Instance.ShowBuyBusinessUpgrade(Data);
                }
            }
        }
    }

    public void OnPointerDown()
    {
        m_pointerDown = true;
        m_downTime = Time.time;
        // Each new press restarts the repeat delay at the full starting interval.
        m_lastInterval = MultiUpgradeStartInterval;
    }

    public void OnPointerUp()
    {
        m_pointerDown = false;
    }

    public void OnPointerExit()
    {
        m_pointerDown = false;
    }

    void Update()
    {
        // With the defaults, the first repeat fires after a 3 s hold. Later gaps are 2.1, 1.47,
        // 1.03, 0.72, 0.50, 0.35 and 0.25 s, and the gap then stays at the 0.2 s floor.
        if (m_pointerDown && Time.time > (m_downTime + m_lastInterval))
        {
            UpgradeBusiness();

            // Update down-time
            m_lastInterval = Mathf.Max(MultiUpgradeMinInterval, m_lastInterval * MultiUpgradeIntervalDecrease);
            // The next interval is timed from this upgrade, not from the original press.
            m_downTime = Time.time;
        }
    }

    protected override void OnStart()
    {
        // Clearing the listeners first keeps OnClick registered only once if OnStart runs again.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(OnClick);

        // Revert multi-upgrade vars
        m_pointerDown = false;
    }
}
