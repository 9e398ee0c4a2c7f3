/*
 * Displays one perk as a card. RefreshData picks a background by rarity and shows the player's
 * level. For a level above zero, it also enables the button and shows the perk icon.
 * ShowCardDetails opens a new detail view for the same perk.
 */
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PerkCard : MonoBehaviour
{
    public Sprite DefaultIcon;
    public Sprite[] Backgrounds;

    public TextMeshProUGUI PerkName;
    public Image BusinessIcon;
    public Image Background;
    public TextMeshProUGUI LevelText;

    public Button PerkButton;

    public PerkDetailView PerkDetailView;

    Perk m_perkConfig;

    public Perk PerkConfig
    {
        get
        {
            return m_perkConfig;
        }
        set
        {
            m_perkConfig = value;
        }
    }

    public void ShowCardDetails()
    {
        PerkDetailView view = Instantiate(PerkDetailView);
        view.SetPerkData(PerkConfig.Id);
    }

    public void RefreshData()
    {
        // Rarity is cast to an index, so Backgrounds needs one sprite per rarity value, in enum
        // order.
        Background.sprite = Backgrounds[(int)PerkConfig.Rarity];
        PerkData p = Economy.Perk.GetPerkData(m_perkConfig.Id);

        if (p != null)
        {
            LevelText.text = "" + p.Level;

            if (p.Level > 0)
            {
                PerkButton.interactable = true;

                Sprite icon = SingletonPersistentBehaviour<Icons>.Instance.PerkIcon(PerkConfig.Icon);
                if (icon == null)
                {
                    icon = DefaultIcon;
                }

                BusinessIcon.sprite = icon;
            }
        }
        else
        {
            // With no perk data the button and icon are left as they were; only the level text is
            // cleared.
            LevelText.text = string.Empty;
        }
    }
}
