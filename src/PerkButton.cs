/*
 * Shows one perk in a perk list as a button. Refresh looks up the player's data for the configured
 * perk, locks the button when there is none, then picks the locked icon or the perk icon. Clicking
 * selects the button and clears the notification badge that SetModified turns on.
 */
using SYRIVO.GameShared;
using UnityEngine;
using UnityEngine.UI;

public class PerkButton : MonoBehaviour
{
    public Sprite DefaultIconSprite;
    public Sprite LockedIconSprite;

    public GameObject Background;
    public GameObject SelectedBackground;


    public Perks PerkControlller;

    public Image Icon;

    public GameObject NotificationIcon;
    Perk m_perkConfig;
    bool m_locked;
    bool m_selected;

    Button m_button;
    PerkData m_upgradePerk;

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

    public bool Locked
    {
        set
        {
            m_locked = value;
        }
        get
        {
            return m_locked;
        }
    }

    public bool Selected
    {
        set
        {
            m_selected = value;
            // The two background objects are kept opposite, so exactly one shows for the current
            // state.
            Background.SetActive(!value);
            SelectedBackground.SetActive(value);
        }
        get
        {
            return m_selected;
        }
    }

    private void OnEnable()
    {
        // The Button is fetched on enable, so the object must have been enabled before Refresh is
        // called.
        m_button = GetComponent<Button>();
    }

    void SetIcon()
    {
        if (m_locked)
        {
            Icon.sprite = LockedIconSprite;
            return;
        }

        // A perk icon missing from the Icons lookup falls back to DefaultIconSprite.
        Sprite icon = SingletonPersistentBehaviour<Icons>.Instance.PerkIcon(PerkConfig.Icon);
        if (icon == null)
        {
            icon = DefaultIconSprite;
        }

        Icon.sprite = icon;
    }

    public void Refresh()
    {
        PerkData p = Economy.Perk.GetPerkData(PerkConfig.Id);

        if (p == null)
        {
            m_locked = true;
            m_button.interactable = false;
        }
        else
        {
            m_locked = false;
            m_button.interactable = true;
        }


        SetIcon();
    }

    public void OnButtonClick()
    {
        Selected = true;
        MarkNoticed();
    }

    public void SetModified(bool setNotification, PerkData perkChanges)
    {
        if (setNotification)
        {
            NotificationIcon.SetActive(true);
        }

        // Only the first change since the last click is kept; later calls turn on the badge but do
        // not store their data until MarkNoticed clears it.
        if (m_upgradePerk == null)
        {
            m_upgradePerk = perkChanges;
        }
    }

    void MarkNoticed()
    {
        NotificationIcon.SetActive(false);
        m_upgradePerk = null;
    }
}
