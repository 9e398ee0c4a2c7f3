/*
 * Builds a ranked leaderboard from one LeaderBoardInfo. SetData clones a PlayerRow prefab for each
 * entry, numbering ranks from 1 in list order, then highlights the local player's row and scrolls
 * to it. The public static filler sets one row's text, flag and avatar. While enabled, the list
 * closes itself on a main-tab switch, and disabling it destroys the cloned rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class LeaderboardList : MonoBehaviour {

	public GameObject ListItemPrefab;
	public TextMeshProUGUI TitleText;
	public GameObject Container;
	public GameObject GlobalNeighborsContainer;
	public GameObject CountryNeighborsContainer;
	/// <summary>
	/// Rows created by SetData, destroyed by ClearData when the list is disabled.
	/// </summary>
	private List<GameObject> m_rows = new List<GameObject>();

	public void SetData(LeaderboardData.LeaderBoardInfo players) {
		int rank = 1;
		int ownRank = -1;
		foreach (LeaderboardData.LeaderboardEntry entry in players.LeaderboardEntries) {
			GameObject row = Instantiate(ListItemPrefab);
			m_rows.Add(row);
			row.transform.SetParent(Container.transform, false);
			PlayerRow player = row.GetComponent<PlayerRow>();
			bool own = entry.UID == GameProgress.Current.UID;
			if (own) {
				// ownRank is the 1-based rank of the player's own row and stays -1 when the player
				// is not in the list, which skips the scroll below.
				ownRank = rank;
			}
			LeaderboardList.leaderboardEntryToPlayerRow (entry, player, rank, own, true);
			rank++;
		}
		if (ownRank >= 0) {
			float count = players.LeaderboardEntries.Count;
			// The scroll position counts from 1 at the top: rank 5 of 20 gives 0.25 and a position
			// of 0.75, while the last row gives 0, the bottom.
			float normalizedRow = ownRank / count;
			GetComponentInChildren<ScrollRect> ().verticalNormalizedPosition = 1 - normalizedRow;
		}
	}

	public static void leaderboardEntryToPlayerRow(LeaderboardData.LeaderboardEntry entry, PlayerRow player, int rank, bool own, bool showAvatar) {
		// Concatenating with string.Empty turns the integer rank into text.
		player.RankText.text = string.Empty + rank;
		player.NameText.text = entry.Name;
		player.FlagImage.sprite = SingletonBehaviour<FlagImageCatalog>.Instance.Flag(entry.CountryCode);
		player.EarningsText.text = SYRIVO.GameShared.Format.Money(entry.Earnings);

		if (own) {
			player.Background.color = player.SelectedBGColor;
		}

		if (showAvatar)
		{
            // An empty avatar leaves both images as the prefab set them. A FacebookUID of 0 skips
            // the Facebook picture, and when that picture is used, the row's Background child is
            // hidden.
            if (!string.IsNullOrEmpty(entry.Avatar))
            {
                player.PlayerImage.gameObject.SetActive(false);
                player.AvatarIcon.gameObject.SetActive(true);
                player.AvatarIcon.SetImage(entry.Avatar);
                if (entry.FacebookUID != 0)
                {
                    player.AvatarIcon.SetFacebookUid(entry.FacebookUID.ToString());
                    if (player.AvatarIcon.UseFacebookProfilePicture())
                    {
                        var background = TransformCategory.FindChildRecursively(player.gameObject.transform, "Background");
                        if (background != null)
                        {
                            background.gameObject.SetActive(false);
                        }
                    }
                }
            }
		}
		else
		{
			player.PlayerImage.gameObject.SetActive(false);
			player.AvatarIcon.gameObject.SetActive(false);
		}
	}

	public void ClearData() {
		if (m_rows != null) {
			foreach (GameObject row in m_rows) {
				Destroy(row);
			}
		}
	}

	public void Close() {
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		Destroy(gameObject);
	}

	/// <summary>
	/// Subscribed here and removed in OnDisable, so a disabled list ignores tab switches.
	/// </summary>
	void OnEnable() {
		GameProgress.OnSwitchMainTab += Close;
	}
	void OnDisable() {
		ClearData ();
		GameProgress.OnSwitchMainTab -= Close;
	}
}
