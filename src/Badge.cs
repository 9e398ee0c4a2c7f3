/*
 * Shows a notification badge, an Image on this object with a text on its first child, fed by one
 * of three event sources that BadgeType selects when the component is enabled. The spins and
 * upgrades handlers compare a new count with the last one shown and act only when it changed. The
 * leaderboard handler compares against a ranking stored in game progress, which viewing the
 * leaderboard overwrites while hiding the badge. Showing plays a notification sound. OnDisable
 * removes all handlers whatever the mode, so the subscription never depends on BadgeType's current
 * value.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class Badge : MonoBehaviour
{
    
    /// <summary>
    /// Read only in OnEnable, so a change takes effect on the next enable.
    /// </summary>
    public Display BadgeType;

    /// <summary>
    /// Last count shown in spins or upgrades mode; the leaderboard mode does not use it.
    /// </summary>
    private int m_lastStatus;
    private Text m_text;
    private Image m_image;
    
    private bool m_updateSpins;

    public enum Display
    {
        Spins,
        Upgrades,
        LeaderboardChange
    }
    
    private void OnEnable()
    {
        m_text = transform.GetChild(0).GetComponent<Text>();
        m_image = GetComponent<Image>();
        switch (BadgeType)
        {
            case Display.LeaderboardChange:
                GameProgress.OnViewLeaderboard += ViewLeaderboard;
                GameProgress.OnLeaderboardUpdate += RefreshLeaderboard;
                break;
            case Display.Spins:
                UIEventHandler.OnRefreshSpins += RefreshSpins;
                break;
            case Display.Upgrades:
                GameProgress.OnEconomyUpdate += RefreshEconomy;
                break;
        }
        // Starts hidden with m_lastStatus at 0, also when enabled again, so a first refresh with
        // nothing available changes nothing and any other count shows.
        m_lastStatus = 0;
        HideBadge();
    }


    private void OnDisable()
    {
        GameProgress.OnEconomyUpdate -= RefreshEconomy;
        GameProgress.OnViewLeaderboard -= ViewLeaderboard;
        GameProgress.OnLeaderboardUpdate -= RefreshLeaderboard;
        UIEventHandler.OnRefreshSpins -= RefreshSpins;
    }
    
    
    private void HideBadge()
    {
        m_image.enabled = false;
        m_text.gameObject.SetActive(false);
    }
    
    
    private void ShowBadge(string text)
    {
        Audio.Instance.Event("ui/general/ui_notification");
        m_image.enabled = true;
        m_text.gameObject.SetActive(true);
        m_text.text = text;
    }
    
    
    private void ViewLeaderboard()
    {
        HideBadge();
        // Stores the current percentage as seen, so RefreshLeaderboard stays quiet until the value
        // moves again.
        GameProgress.Current.LastGlobalRanking = LeaderboardData.Instance.GetGlobalLeaderboard().Percentage;
    }
    
    
    private void RefreshLeaderboard()
    {
        int percentage = LeaderboardData.Instance.GetGlobalLeaderboard().Percentage;
        if (percentage != GameProgress.Current.LastGlobalRanking)
        {
            // A drop turns the image green and a rise turns it red; with a stored 15, a new 12 is
            // green and 18 is red.
            if (percentage < GameProgress.Current.LastGlobalRanking)
                m_image.color = Color.green;
            else
                m_image.color = Color.red;
            
            // Shows only the coloured image, with an empty text.
            ShowBadge(string.Empty);
        }
    }
    
    
    private void RefreshEconomy()
    {
        int count = Economy.Model.CountAvailableUpgrades();
        if (count != m_lastStatus)
        {
            m_lastStatus = count;
            // The count is stored even when hidden, so if the UpgradesBadgeCleared flag is set
            // later the badge waits for the next change in count; a count of 12 shows "9+" and 9
            // shows "9".
            if (m_lastStatus > 0 && Economy.Model.Player.IsFlagSet(SYRIVO.GameShared.PlayerFlags.UpgradesBadgeCleared))
                ShowBadge(m_lastStatus > 9 ? "9+" : m_lastStatus.ToString());
            else
                HideBadge();
        }
    }


    private void RefreshSpins()
    {
        if (TopBar.Instance.CurrentSpins != m_lastStatus)
        {
            m_lastStatus = (int)TopBar.Instance.CurrentSpins;
            // A count of zero or below hides the badge.
            if (m_lastStatus > 0)
                ShowBadge(m_lastStatus.ToString());
            else
                HideBadge();
        }
    }
}
