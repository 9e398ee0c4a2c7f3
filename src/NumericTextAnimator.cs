using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

/// <summary>
/// Counts the number in the text beside it from the last value set to the new one over Duration.
/// Setting a value twice in a row therefore counts from the first to the second.
/// </summary>
public class NumericTextAnimator : MonoBehaviour
{
    /// <summary>
    /// Set for cash (cents, shown as money); otherwise the value is a count.
    /// </summary>
    public bool Money;
    public float Duration = 0.5f;

    private TextMeshProUGUI m_text;
    private BigInt m_from;
    private BigInt m_to;
    private string m_postfix = string.Empty;
    private float m_startTime;
    private bool m_animating;

    public void SetValue(BigInt value, string postfix = "")
    {
        m_from = m_to;
        m_to = value;
        m_postfix = postfix;
        m_startTime = Time.time;
        m_animating = true;
        Show(m_from);
    }

    void Update()
    {
        if (!m_animating)
        {
            return;
        }
        float t = Duration > 0f ? (Time.time - m_startTime) / Duration : 1f;
        if (t >= 1f)
        {
            m_animating = false;
            Show(m_to);
        }
        else
        {
            Show(BigInt.Lerp(m_from, m_to, t));
        }
    }

    private void Show(BigInt value)
    {
        if (m_text == null)
        {
            m_text = GetComponent<TextMeshProUGUI>();
        }
        m_text.text = (Money ? Format.Money(value) : Format.Customers(value.LongValue())) + m_postfix;
    }
}
