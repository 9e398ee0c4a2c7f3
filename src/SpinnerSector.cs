using System.Collections;
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One sector of the wheel: its configuration row, its lit state and its reward handler
/// (ISpinnerSector), which gives the art and the reward. Customer sectors may have no handler.
/// </summary>
public class SpinnerSector : MonoBehaviour
{
    public Image Background;
    public Image Icon;
    public TextMeshProUGUI ValueText;
    public Transform EffectPlacement;

    public Spinner Spinner { get; set; }

    public SpinnerDataRow Config { get; private set; }

    private ISpinnerSector m_rewardHandler;
    private bool m_highlighted;

    public void SetHighLight(bool highlighted)
    {
        m_highlighted = highlighted;
        ShowBackground(highlighted);
    }

    public bool IsHighlighted()
    {
        return m_highlighted;
    }

    public void SetRewardHandler(ISpinnerSector handler)
    {
        m_rewardHandler = handler;
        if (handler != null)
        {
            Icon.sprite = handler.GetIcon();
        }
        ShowBackground(m_highlighted);
    }

    /// <summary>
    /// The row's value is shown after delay seconds, so sectors changed together can show their
    /// new values one after another.
    /// </summary>
    public void SetConfig(SpinnerDataRow row, float delay)
    {
        Config = row;
        if (delay > 0f && gameObject.activeInHierarchy)
        {
            StartCoroutine(SetRewardAmountLater(row.Value, delay));
        }
        else
        {
            SetRewardAmount(row.Value);
        }
    }

    /// <summary>
    /// A cash amount (cents): shown as money and passed to the reward handler.
    /// </summary>
    public void SetRewardAmount(BigInt cash)
    {
        ShowRewardAmount(cash > 0L ? Format.Money(cash) : string.Empty, cash);
    }

    /// <summary>
    /// A count (customers, spins, hard currency): shown when above zero and passed to the reward
    /// handler.
    /// </summary>
    public void SetRewardAmount(long amount)
    {
        ShowRewardAmount(amount > 0 ? Format.Customers(amount) : string.Empty, amount);
    }

    public void TriggerReward(string type)
    {
        if (m_rewardHandler != null)
        {
            m_rewardHandler.Reward(type);
        }
    }

    public Transform GetEffectPlacement()
    {
        return EffectPlacement;
    }

    /// <summary>
    /// After delay, flips the lit state for on1, back for off1, flips for on2 and back for off2.
    /// </summary>
    public void Blink(float delay, float on1, float off1, float on2, float off2)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(BlinkSequence(delay, on1, off1, on2, off2));
        }
    }

    private IEnumerator SetRewardAmountLater(long value, float delay)
    {
        yield return new WaitForSeconds(delay);
        SetRewardAmount(value);
    }

    private IEnumerator BlinkSequence(float delay, float on1, float off1, float on2, float off2)
    {
        yield return new WaitForSeconds(delay);
        float[] times = { on1, off1, on2, off2 };
        for (int i = 0; i < times.Length; i++)
        {
            if (times[i] <= 0f)
            {
                continue;
            }
            ShowBackground(i % 2 == 0 ? !m_highlighted : m_highlighted);
            yield return new WaitForSeconds(times[i]);
        }
        ShowBackground(m_highlighted);
    }

    private void ShowRewardAmount(string text, BigInt amount)
    {
        ValueText.text = text;
        if (m_rewardHandler != null)
        {
            m_rewardHandler.SetValue(amount);
        }
    }

    private void ShowBackground(bool highlighted)
    {
        if (m_rewardHandler != null)
        {
            Background.sprite = highlighted ? m_rewardHandler.GetHighlightedBackground() : m_rewardHandler.GetBackground();
        }
    }
}
