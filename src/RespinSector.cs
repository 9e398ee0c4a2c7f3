/*
 * Spinner sector that grants spins: it supplies its sprites to the spinner and keeps the amount
 * passed to SetValue. On Reward it plays a sound, shows spin popups at its screen position and
 * triggers the spinner's trainee animation.
 */
using UnityEngine;
using SYRIVO.GameShared;

public class RespinSector : MonoBehaviour, ISpinnerSector
{
    public Sprite Icon;
    public Sprite Background;
    public Sprite HighlightedBackground;

    private long m_reward;
    public ParticleSystem Effect;
    private SpinnerSector m_spinner;
    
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
        // Requires a SpinnerSector on the parent; the particle effect is moved under its effect
        // placement with its local transform values kept.
        m_spinner = transform.parent.GetComponent<SpinnerSector>();
        Effect.transform.SetParent(m_spinner.GetEffectPlacement(), false);
    }
    
    public void SetValue(BigInt value)
    {
        m_reward = value.LongValue();
    }

    public void Reward(string type)
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/spin/ui_gainrespin");
        var rewardBoxScreenPosition = (Vector2)TransformCategory.FindComponentInParents<Camera>(transform).WorldToScreenPoint(transform.position);
        // The text popup shows the stored reward, while the icon popup count is fixed at 3.
        SingletonBehaviour<EffectContainer>.Instance.CreateTextPopup(rewardBoxScreenPosition, "" + m_reward, TopBar.IconType.Spins);
        SingletonBehaviour<EffectContainer>.Instance.CreateIconPopup(rewardBoxScreenPosition, TopBar.IconType.Spins, 3);
        m_spinner.Spinner.ActivateTraineeAnimation("Sector small");
    }
}
