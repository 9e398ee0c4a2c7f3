/*
 * Slides a text notification from StartPosition to EndPosition, holds it for 3 s, then slides it
 * back, using one DOTween sequence at a time.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class NotificationBar : MonoBehaviour
{
    public RectTransform StartPosition;
    public RectTransform EndPosition;
    public RectTransform Contents;
    public TextMeshProUGUI Text;

    private Sequence m_sequence;

    public void ShowNotification(string text)
    {
        Text.text = text;

        // A running notification is completed first, so its slide-out can't hide this one.
        if (m_sequence != null)
        {
            m_sequence.Complete();
        }

        // Each call restarts from the start position, so a new message always slides in again; one
        // notification takes 0.3 + 3 + 0.2 = 3.5 s.
        Contents.anchoredPosition = StartPosition.anchoredPosition;

        Sequence s = m_sequence = DOTween.Sequence();

        s.Append(Contents.DOAnchorPos(EndPosition.anchoredPosition, 0.3f).SetEase(Ease.OutCubic));
        s.AppendInterval(3.0f);
        s.Append(Contents.DOAnchorPos(StartPosition.anchoredPosition, 0.2f).SetEase(Ease.InCubic));
    }

    private void OnEnable()
    {
        Contents.anchoredPosition = StartPosition.anchoredPosition;
    }
}
