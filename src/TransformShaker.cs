using UnityEngine;

/// <summary>
/// Shakes its object's local position when Trigger is set, by up to Amount, fading out over
/// Duration, then puts it back.
/// </summary>
public class TransformShaker : MonoBehaviour
{
    public float Amount;
    public bool Trigger;
    public float Duration = 0.3f;

    private float m_timeLeft;
    private Vector3 m_origin;

    void Update()
    {
        if (Trigger)
        {
            Trigger = false;
            if (m_timeLeft <= 0f)
            {
                m_origin = transform.localPosition;
            }
            m_timeLeft = Duration;
        }

        if (m_timeLeft > 0f)
        {
            m_timeLeft -= Time.deltaTime;
            if (m_timeLeft <= 0f)
            {
                transform.localPosition = m_origin;
            }
            else
            {
                Vector3 offset = Random.insideUnitCircle * Amount * (m_timeLeft / Duration);
                transform.localPosition = m_origin + offset;
            }
        }
    }
}
