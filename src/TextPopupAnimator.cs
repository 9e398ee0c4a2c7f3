using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// A text that pops up where a reward appears (this sits on the text), rises by Rise over Duration
/// and is destroyed.
/// </summary>
public class TextPopupAnimator : MonoBehaviour
{
    public float Rise = 80f;
    public float Duration = 1f;

    public void Play(string text)
    {
        GetComponent<TextMeshProUGUI>().text = text;
        transform.DOMove(transform.position + Vector3.up * Rise, Duration).SetEase(Ease.OutCubic)
            .OnComplete(() => Destroy(gameObject));
    }
}
