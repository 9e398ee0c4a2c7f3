/*
 * Shows the friends list while Facebook is logged in and the benefits panel otherwise. It redraws
 * on enable and on each leaderboard update, and a Facebook status change only requests a rankings
 * refresh, without drawing anything itself.
 */
using UnityEngine;

public class FriendsLeaderboard : MonoBehaviour
{
	public GameObject FacebookBenefits;
	public GameObject FriendsList;
	public GameObject NoFBFriendsText;

	public void OnEnable()
	{
		SetContents();
		GameProgress.OnFBStatusChanged += RefreshFriendsLeaderboard;
		GameProgress.OnLeaderboardUpdate += SetContents;
	}

	public void OnDisable()
	{
		GameProgress.OnFBStatusChanged -= RefreshFriendsLeaderboard;
		GameProgress.OnLeaderboardUpdate -= SetContents;
	}

	public void ClearContents()
	{
		FriendsList.GetComponentInChildren<LeaderboardList>(true).ClearData();
	}

	public void RefreshFriendsLeaderboard()
	{
		SingletonBehaviour<LeaderboardData>.Instance.RefreshRankings(true);
	}

	public void SetContents()
	{
		if (SingletonBehaviour<FacebookHandler>.Instance.IsLoggedIn())
		{
			FacebookBenefits.SetActive(false);
			FriendsList.SetActive(true);
			LeaderboardList list = FriendsList.GetComponentInChildren<LeaderboardList>();
			// Cleared first so that an empty friends board shows no rows left over from an earlier
			// draw.
			list.ClearData();
			if (SingletonBehaviour<LeaderboardData>.Instance.GetFriendsLeaderboard().LeaderboardEntries.Count > 0)
			{
				NoFBFriendsText.SetActive(false);
				list.SetData(SingletonBehaviour<LeaderboardData>.Instance.GetFriendsLeaderboard());
			}
			else
			{
				NoFBFriendsText.SetActive(true);
			}
		}
		else
		{
			FacebookBenefits.SetActive(true);
			FriendsList.SetActive(false);
		}
	}
}
