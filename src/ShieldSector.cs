/*
 * Spinner sector that grants a shield: it supplies its sprites to the spinner and ignores
 * SetValue. On Reward it plays a sound, shows one boxing-glove text and icon popup at its screen
 * position and triggers the spinner's trainee animation.
 */
using UnityEngine;
using SYRIVO.GameShared;

public class ShieldSector : MonoBehaviour, ISpinnerSector
{
    public Sprite Icon;
    public ParticleSystem Effect;
    private SpinnerSector m_spinner;
    public Sprite Background;
    public Sprite HighlightedBackground;
    
    public Sprite GetBackground()
    {
        return Background;
    }

    public Sprite GetHighlightedBackground()
    {
        return HighlightedBackground;
    }

    public Sprite GetIcon()
    {
        return Icon;
    }

    public void Start()
    {
        // Needs a SpinnerSector on the parent; the effect is reparented under its effect placement
        // with its local transform values kept.
        m_spinner = transform.parent.GetComponent<SpinnerSector>();
        Effect.transform.SetParent(m_spinner.GetEffectPlacement(), false);
    }
    
    /// <summary>
    /// The amount is not stored, because Reward always shows 1.
    /// </summary>
    public void SetValue(BigInt value) {}
    
    public void Reward(string type)
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/spin/ui_gainshield");
        var rewardBoxScreenPosition = (Vector2)TransformCategory.FindComponentInParents<Camera>(transform).WorldToScreenPoint(transform.position);
        SingletonBehaviour<EffectContainer>.Instance.CreateTextPopup(rewardBoxScreenPosition, "" + 1, TopBar.IconType.BoxingGlove);
        SingletonBehaviour<EffectContainer>.Instance.CreateIconPopup(rewardBoxScreenPosition, TopBar.IconType.BoxingGlove, 1);
        m_spinner.Spinner.ActivateTraineeAnimation("Sector small");
    }
}
