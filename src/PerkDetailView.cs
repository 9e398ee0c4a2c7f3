/*
 * Fills a perk detail popup for a perk id: name, rarity background, icon, level and one line of
 * effect text per configured effect. Effects scale with the player's level, and a perk with no
 * data is described at level 1. Close plays a sound and destroys the popup.
 */
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PerkDetailView : MonoBehaviour
{
    public TextMeshProUGUI PerkName;
    public TextMeshProUGUI EffectText;
    public TextMeshProUGUI LevelText;
    public Image Background;

    public Sprite[] Backgrounds;

    public Image BusinessIcon;

    float m_currentFillAmount;
    int m_level;

    PerkData m_data;
    Perk m_config;

    public void SetPerkData(int id)
    {
        m_data = Economy.Perk.GetPerkData(id);
        m_config = Economy.Perk.GetPerkConfiguration(id);

        Background.sprite = Backgrounds[(int)m_config.Rarity];


        {
            Sprite icon = SingletonPersistentBehaviour<Icons>.Instance.PerkIcon(m_config.Icon);
            // A missing icon leaves the sprite already on the image in place.
            if (icon != null)
            {
                BusinessIcon.sprite = icon;
            }   
        }

   
        PerkName.text = m_config.Name;

        if (m_data != null)
        {
            m_level = m_data.Level;

            LevelText.text = m_data.Level.ToString();
            // The fill is the level over the configured maximum perk level; for example, level 3
            // of 10 gives 0.3.
            m_currentFillAmount = (float)m_data.Level / (float)Economy.Engine.Configuration.GameConfiguration.PerkMaxLevel;
        }
        else
        {
            // With no data the effects are described as for level 1, while the level text stays
            // empty.
            m_level = 1;

            LevelText.text = string.Empty;
            m_currentFillAmount = 0.0f;
        }

        SetValues();
    }

    void SetValues()
    {
        string text = string.Empty;

        // Effects, Amount and Groups are read at the same index; an effect outside the three cases
        // adds no text of its own, only the line break before it.
        for (int i = 0; i < m_config.Effects.Length; ++i)
        {
            if (i > 0)
            {
                text += "\n";
            }

            switch (m_config.Effects[i])
            {
                case PerkEffect.REVENUE:
                    // The per-level amount times the level fills $1; for example, 5 at level 3
                    // gives 15, followed by the localized group name.
                    text += Localization.Get("+$1% revenue increase in", m_config.Amount[i] * m_level) + " " + Localization.Get(m_config.Groups[i]);
                    break;

                case PerkEffect.CASHDISCOUNT:
                    text += Localization.Get("$1% cash discount for upgrades in", m_config.Amount[i] * m_level) + " " + Localization.Get(m_config.Groups[i]);
                    break;

                case PerkEffect.CUSTOMERDISCOUNT:
                    text += Localization.Get("$1% customer discount for upgrades in", m_config.Amount[i] * m_level) + " " + Localization.Get(m_config.Groups[i]);
                    break;
            }
        }

        EffectText.text = text;
    }

    public void Close()
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");

        Destroy(gameObject);
    }
}
