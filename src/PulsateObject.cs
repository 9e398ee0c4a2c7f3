using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pulses its object's scale to draw the eye to it.
/// </summary>
public class PulsateObject : MonoBehaviour
{
    public float Strength = 0.2f;
    public float Duration = 0.5f;
    public int Vibrato = 2;

    public void ForceActivate()
    {
        transform.DOPunchScale(Vector3.one * Strength, Duration, Vibrato);
    }
}
