using System.Collections.Generic;
using DG.Tweening;
using SYRIVO.GameShared;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen-space reward effects: a rising text where a reward appears, and icons that fly from
/// there to the top bar counter that receives it. Positions are screen pixels.
/// </summary>
public class EffectContainer : SingletonBehaviour<EffectContainer>
{
    public TextPopupAnimator TextPopupPrefab;
    public Image IconPrefab;
    /// <summary>
    /// The icon of each TopBar.IconType, by its name.
    /// </summary>
    public List<IconMapping> IconSprites = new List<IconMapping>();
    public int MaxIcons = 10;
    public float FlightTime = 0.8f;

    public void CreateTextPopup(Vector2 screenPosition, string text, TopBar.IconType target)
    {
        TextPopupAnimator popup = Instantiate(TextPopupPrefab);
        popup.transform.SetParent(transform, false);
        popup.transform.position = screenPosition;
        popup.Play(text);
    }

    /// <summary>
    /// One icon per unit of count, at most MaxIcons, each leaving a little after the one before.
    /// </summary>
    public void CreateIconPopup(Vector2 screenPosition, TopBar.IconType target, BigInt count)
    {
        Vector3 destination = SingletonBehaviour<TopBar>.Instance.IconScreenPosition(target);
        long icons = count > MaxIcons ? MaxIcons : count.LongValue();
        for (int i = 0; i < icons; i++)
        {
            Image icon = Instantiate(IconPrefab);
            icon.transform.SetParent(transform, false);
            icon.transform.position = screenPosition + Random.insideUnitCircle * 30f;
            icon.sprite = IconSprite(target);
            icon.transform.DOMove(destination, FlightTime + i * 0.05f).SetEase(Ease.InCubic)
                .OnComplete(() => Destroy(icon.gameObject));
        }
    }

    private Sprite IconSprite(TopBar.IconType type)
    {
        foreach (var mapping in IconSprites)
        {
            if (mapping.Name == type.ToString())
            {
                return mapping.Icon;
            }
        }
        return null;
    }
}
