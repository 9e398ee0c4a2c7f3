/*
 * Drives the Animator on a business row. It sets bools for ownership and level-up availability,
 * fires triggers for upgrades, purchases, level-ups, production and market level-up, and fills the
 * synergy panel texts. OnStart caches the Animator and seeds the previous level, which the later
 * methods rely on. StartAnimation and StartLevelUpAnimation store an end callback that
 * LevelUpAnimationEnd invokes. SetTouchBlockingState and CameraShake act on the touch blocker and
 * a parent shaker.
 */
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class BusinessRowAnimator : BusinessUIComponent
{
    /// <summary>
    /// -1 means no owned level has been seen yet.
    /// </summary>
    private int m_previousLevel = -1;
    private Animator m_animator;
    /// <summary>
    /// Replaced by each start call and never cleared, so every LevelUpAnimationEnd call runs the
    /// latest callback.
    /// </summary>
    private Action m_animationEndCallback;

    public float CameraShakeAmount = 15;

    public GameObject SynergyNotification;

    private void CheckLevelUpAvailability(bool onStart)
    {
        BusinessLevels levelHandler = Economy.Model.BusinessLevels;

        if (Data == null)
        {
            m_animator.SetBool("Owned", false);
        }
        else
        {
            m_animator.SetBool("Owned", true);

            // LevelUpAvailable is on when the next level is a major upgrade and the current level
            // is still below MaxLevel.
            if (Data.Level < levelHandler.MaxLevel && levelHandler.IsMajorUpgrade(Data.Level + 1))
            {
                // The transition sound plays only when the flag turns on during play, not at start
                // and not when it is already on.
                if (!onStart && !m_animator.GetBool("LevelUpAvailable"))
                {
                    SingletonBehaviour<Audio>.Instance.Event("ui/market/ui_levelup_transition");
                }
                m_animator.SetBool("LevelUpAvailable", true);
            }
            else
            {
                m_animator.SetBool("LevelUpAvailable", false);
            }
        }
    }

    protected override void OnBusinessUpdate()
    {
        if (Data != null && m_previousLevel != Data.Level)
        {
            // "Upgrade" fires only when the level changes within the same major level. A major
            // rise, or the purchase (m_previousLevel -1), does not fire it.
            if (m_previousLevel != -1 && Economy.Model.BusinessLevels.GetMajorLevel(Data.Level) <= Economy.Model.BusinessLevels.GetMajorLevel(m_previousLevel))
            {
                m_animator.SetTrigger("Upgrade");
            }

            // Re-checked only after a real level change or the purchase, and with sound, because
            // onStart is false.
            CheckLevelUpAvailability(false);
        }
        // Recorded on every update, so the next update compares against this level.
        if (Data != null)
        {
            m_previousLevel = Data.Level;
        }
    }

    private void updateSynergyData()
    {
        int synergyLevel;
        // Bonus is read without a null check. Both callers reach this only on synergy paths.
        var synergy = Economy.Engine.Synergies.GetBusinessSynergyListRow(Business.Key, out synergyLevel);
        var synergyLevels = synergy.Bonus.Count - 1;

        // The boost panel appears only for an owned business whose next bonus entry differs from
        // the current one. Example: Bonus [0, 10, 10, 25] at level 1 compares 10 with 10 and shows
        // the regular panel. At level 2 it compares 10 with 25 and shows "3/3", fill 2/3, "10%"
        // and "25%".
        var hasNextSynergy = Data != null && synergyLevel < synergy.Bonus.Count - 1 && synergy.Bonus[synergyLevel + 1] != synergy.Bonus[synergyLevel];
        if (hasNextSynergy)
        {
            SynergyNotification.transform.FindChildRecursively("RegularLevelUp").gameObject.SetActive(false);
            SynergyNotification.transform.FindChildRecursively("BoostLevelUp").gameObject.SetActive(true);
            var synergyLevelUp = SynergyNotification.transform.FindChildRecursively("BoostLevelUp");

            SynergyNotification.transform.FindChildRecursively("TextLevel").GetComponent<TextMeshProUGUI>().text = "Level " + Economy.Model.BusinessLevels.GetMajorLevel(Data.Level);

            synergyLevelUp.FindChildRecursively("TextValue").GetComponent<TextMeshProUGUI>().text = string.Empty + (synergyLevel + 1) + "/" + synergyLevels;
            synergyLevelUp.FindChildRecursively("BarFill").GetComponent<Image>().fillAmount = synergyLevel / (float)synergyLevels;

            synergyLevelUp.FindChildRecursively("TextBoostValue1").GetComponent<TextMeshProUGUI>().text = string.Empty + synergy.Bonus[synergyLevel] + "%";
            synergyLevelUp.FindChildRecursively("TextBoostValue2").GetComponent<TextMeshProUGUI>().text = string.Empty + synergy.Bonus[synergyLevel + 1] + "%";
        }
        else
        {
            SynergyNotification.transform.FindChildRecursively("RegularLevelUp").gameObject.SetActive(true);
            SynergyNotification.transform.FindChildRecursively("BoostLevelUp").gameObject.SetActive(false);
            var synergyLevelUp = SynergyNotification.transform.FindChildRecursively("RegularLevelUp");

            var oldLevel = 0;
            if (Data != null) oldLevel = Data.Level;

            // The regular panel shows the next major level (1 when unowned) and the hourly gain
            // from the model's upgrade figure at the current level (level 1 when unowned).
            var newLevel = Economy.Model.BusinessLevels.GetMajorLevel(oldLevel) + 1;
            if (Data == null) newLevel = 1;

            SynergyNotification.transform.FindChildRecursively("TextLevel").GetComponent<TextMeshProUGUI>().text = "Level " + newLevel;
            var moneyPerHour = Economy.Model.EarningsPerMinuteUpgrade(Business, Data == null ? 1 : oldLevel) * (BigInt)60;
            SynergyNotification.transform.FindChildRecursively("TextIncrease").GetComponent<TextMeshProUGUI>().text = "+" + Format.MoneyWithDollarSign(moneyPerHour) + "/h";

            synergyLevelUp.FindChildRecursively("TextValue").GetComponent<TextMeshProUGUI>().text = string.Empty + (synergyLevel + 1) + "/" + synergyLevels;
            synergyLevelUp.FindChildRecursively("BarFill").GetComponent<Image>().fillAmount = synergyLevel / (float)synergyLevels;
        }
    }

    public void SetTouchBlockingState(int state)
    {
        // Any positive state blocks touches; zero or below releases them.
        SingletonBehaviour<TouchBlocker>.Instance.SetBlocking(state > 0);
    }

    public void CameraShake(float amount)
    {
        // Expects a TransformShaker on this object or a parent.
        var shaker = GetComponentInParent<TransformShaker>();
        shaker.Amount = amount;
        shaker.Trigger = true;
    }

    /// <summary>
    /// Purchase and BuySynergy are separate triggers. A synergy purchase also fires
    /// StrategicBusiness and fills the synergy panel.
    /// </summary>
    public void StartAnimation(bool synergy, Action onEnd) 
    {
        var animStateName = synergy ? "BuySynergy" : "Purchase";
        m_animationEndCallback = onEnd;
        m_animator.SetTrigger(animStateName);
        if (synergy)
        {
            m_animator.SetTrigger("StrategicBusiness");
            updateSynergyData();
        }
    }

    public void StartLevelUpAnimation(Action onEnd) 
    {
        m_animationEndCallback = onEnd;
        // A business with synergies gets the synergy triggers instead of LevelUp. Either way, the
        // callback waits for LevelUpAnimationEnd.
        if (!StartSynergyLevelUpAnimationIfNeeded())
        {
            m_animator.SetTrigger("LevelUp");
        }
    }

    private bool StartSynergyLevelUpAnimationIfNeeded()
    {
        if (Economy.Synergies.HasSynergies(Business.Key))
        {
            m_animator.SetTrigger("StrategicBusiness");
            m_animator.SetTrigger("SynergyLevelUp");
            updateSynergyData();
            return true;
        }
        return false;
    }

    public void LevelUpAnimationEnd()
    {
        if (m_animationEndCallback != null)
        {
            m_animationEndCallback();
        }
    }

    protected override void OnStart()
    {
        m_animator = GetComponent<Animator>();

        // Seeding from the current level keeps the first update after start from firing Upgrade.
        if (Data != null)
        {
            m_previousLevel = Data.Level;
        }
        else
        {
            m_previousLevel = -1;
        }
        // Passing true keeps the transition sound silent while the row is first set up.
        CheckLevelUpAvailability(true);
        m_animator.SetTrigger("Initialize");
    }

    public void OnProduction()
    {
        m_animator.SetTrigger("Production");
    }

    public void TriggerMarketLevelUp()
    {
        m_animator.SetTrigger("MarketLevelUp");
    }
}
