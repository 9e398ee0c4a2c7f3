/*
 * Switches between the all-players and friends panels. On enable it requests a rankings refresh;
 * it hides both panels until the data is initialized, and otherwise opens all-players unless
 * friends was the last tab chosen.
 */
using UnityEngine;

public class Leaderboard : MonoBehaviour
{
    public GameObject AllPlayersPanel;
	public GameObject FriendsPanel;
	
	private bool m_previousWasFriendsTab;
	
	public void OnEnable()
	{
		SingletonBehaviour<LeaderboardData>.Instance.RefreshRankings(false);
		if (SingletonBehaviour<LeaderboardData>.Instance.IsInitialized())
		{
			if (!m_previousWasFriendsTab)
			{
				ActivateAllPlayersPanel();
			}
		}
		else
		{
			HideAllPanels();
		}
	}
	
	public void HideAllPanels()
	{
		// Because both activate methods call this, every tab switch also plays the back sound.
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_back");
		AllPlayersPanel.SetActive(false);
		FriendsPanel.SetActive(false);
	}
    
	public void ActivateAllPlayersPanel()
	{
		m_previousWasFriendsTab = false;
		if (SingletonBehaviour<LeaderboardData>.Instance.IsInitialized())
		{
	        HideAllPanels();
	        AllPlayersPanel.SetActive(true);
	        AllPlayersPanel.GetComponent<AllPlayersLeaderboard>().Refresh();
			// Each opening of the all-players tab clears the friends list.
			FriendsPanel.GetComponent<FriendsLeaderboard>().ClearContents();
		}
    }
    
	public void ActivateFriendsPanel()
	{
		m_previousWasFriendsTab = true;
		if (SingletonBehaviour<LeaderboardData>.Instance.IsInitialized())
		{
	        HideAllPanels();
	        FriendsPanel.SetActive(true);
		}
    }
}
