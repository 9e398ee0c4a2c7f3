using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a short message in the text beside it, rising by Rise while it fades out over Duration.
/// A new message restarts the fade.
/// </summary>
public class TextFader : MonoBehaviour
{
    public float Duration = 1f;
    public float Rise = 40f;

    private TextMeshProUGUI m_text;
    private Vector3 m_start;
    private float m_timeLeft;

    public void CreateFader(string text)
    {
        if (m_text == null)
        {
            m_text = GetComponent<TextMeshProUGUI>();
            m_start = transform.localPosition;
        }
        gameObject.SetActive(true);
        m_text.text = text;
        m_timeLeft = Duration;
        Fade();
    }

    /// <summary>
    /// The amount with its sign and a dollar sign, e.g. "-$1,500".
    /// </summary>
    public void CreateCashFader(BigInt amount)
    {
        bool negative = amount < 0L;
        BigInt size = negative ? new BigInt(0) - amount : amount;
        CreateFader((negative ? "-" : "+") + Format.MoneyWithDollarSign(size));
    }

    void Update()
    {
        if (m_timeLeft > 0f)
        {
            m_timeLeft = Mathf.Max(0f, m_timeLeft - Time.deltaTime);
            Fade();
        }
    }

    private void Fade()
    {
        float shown = Duration > 0f ? m_timeLeft / Duration : 0f;
        Color color = m_text.color;
        color.a = shown;
        m_text.color = color;
        transform.localPosition = m_start + Vector3.up * Rise * (1f - shown);
    }
}
