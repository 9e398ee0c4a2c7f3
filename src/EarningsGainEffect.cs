/*
 * Emits particle bursts along the x axis when a business purchase or upgrade raises the player's
 * progress toward the next level. The emitter's x is placed between MinX and MaxX by the progress
 * value, with one burst of ten particles for each hundredth gained. The progress seen last is kept
 * between events so each event only plays the gained part.
 */
using SYRIVO.GameShared;
using UnityEngine;

public class EarningsGainEffect : MonoBehaviour
{
    public float MinX;
    public float MaxX;

    private ParticleSystem m_particleSystem;
    /// <summary>
    /// Starting at 100 keeps UpdateEarningsEffect from emitting until the initialization listener
    /// stores the real progress, as long as progress stays below it.
    /// </summary>
    private float m_lastPercentage = 100f;

    private void OnEnable()
    {
        GameProgress.OnPurchaseBusiness += UpdateEarningsEffect;
        GameProgress.OnUpgradeBusiness += UpdateEarningsEffect;
        m_particleSystem = GetComponent<ParticleSystem>();
        GameProgress.Instance.AddInitializationCompleteListener(() =>
        {
            m_lastPercentage = Economy.PlayerLevel.GetPercentageToNextLevel();    
        });
    }


    private void OnDisable()
    {
        GameProgress.OnPurchaseBusiness -= UpdateEarningsEffect;
        GameProgress.OnUpgradeBusiness -= UpdateEarningsEffect;
    }


    private void UpdateEarningsEffect(BusinessData business)
    {
        var percent = Economy.PlayerLevel.GetPercentageToNextLevel();
        if (percent > m_lastPercentage)
        {
            // Steps in hundredths from the old value: from 0.30 to 0.335 it emits at 0.30, 0.31,
            // 0.32 and 0.33, four bursts.
            while (m_lastPercentage < percent)
            {
                var delta = percent - m_lastPercentage;
                // With MinX 0, MaxX 200 and progress 0.25, x becomes 50.
                var newX = MinX + (MaxX - MinX) * m_lastPercentage;
                var v = transform.localPosition;
                v.x = newX;
                transform.localPosition = v;
                m_particleSystem.Emit(10);
                m_lastPercentage += 1.0f / 100f;
            }
        }

        // Also taken when progress fell, so the next gain is measured from the lower value.
        m_lastPercentage = percent;
    }
}
