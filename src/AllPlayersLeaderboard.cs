/*
 * Fills the all-players leaderboard panel: the reset countdown, the player's global and locale
 * percentages with last week's values and trend arrows, the locale flag, and two three-row
 * neighbor lists. Refresh reads all of this from the LeaderboardData singleton and
 * GameProgress.Current, while Update keeps only the countdown current. The two top-100 buttons
 * each create a new list from LeaderboardListPrefab. Before the list gets its data, the chosen
 * board is re-sorted with the player's present earnings, which edits the board object that
 * LeaderboardData returned.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SYRIVO.GameShared;

public class AllPlayersLeaderboard : MonoBehaviour
{
    public GameObject LeaderboardListPrefab;
    public GameObject GlobalNeighborsContainer;
    public GameObject CountryNeighborsContainer;

    public TextMeshProUGUI EarningsText;

    public TextMeshProUGUI ResetTimeText;
	public TextMeshProUGUI GlobalPercentageText;
	public TextMeshProUGUI GlobalLastWeekPercentageText;
    public Image GlobalPositionUpImage;
    public Image GlobalPositionDownImage;

	public TextMeshProUGUI LocalTitleText;
	public TextMeshProUGUI LocalPercentageText;
	public TextMeshProUGUI LocalLastWeekPercentageText;
	public Image LocalFlagImage;
	public Image LocalPositionUpImage;
	public Image LocalPositionDownImage;

    public void Refresh()
    {
        // Set here as well as in Update so the text is correct as soon as the panel refreshes,
        // before the next frame.
        ResetTimeText.text = Localization.Get("Reset in $1", SingletonBehaviour<LeaderboardData>.Instance.GetResetTimeLeftText());

		int globalPercentage = SingletonBehaviour<LeaderboardData>.Instance.GetGlobalLeaderboard().Percentage;
		int globalLastWeekPercentage = SingletonBehaviour<LeaderboardData>.Instance.GetGlobalLeaderboard().PreviousPercentage;

		GlobalPercentageText.text = Localization.Get("$1%", globalPercentage);

		// A previous percentage below 1 is treated as having no data from last week. It replaces
		// the text here, and below it also hides both arrows.
		if (globalLastWeekPercentage < 1)
		{
			GlobalLastWeekPercentageText.text = Localization.Get("Last week N/A");
		}
		else
		{
			GlobalLastWeekPercentageText.text = Localization.Get("Last week TOP $1%", globalLastWeekPercentage);
		}
		
		// Lower percentages rank higher ("TOP x%"), so a rise shows the down arrow: 12 now against
		// 8 last week turns on the down arrow. When the two values are equal, neither branch runs
		// and the arrows keep their earlier state.
		if (globalPercentage > globalLastWeekPercentage)
		{
            GlobalPositionUpImage.gameObject.SetActive(false);
            GlobalPositionDownImage.gameObject.SetActive(true);
        }
		else if (globalLastWeekPercentage > globalPercentage)
		{
            GlobalPositionUpImage.gameObject.SetActive(true);
            GlobalPositionDownImage.gameObject.SetActive(false);
        }

		// Applied after the comparison so no arrow shows without last-week data. For example, 5
		// against 0 would otherwise leave the down arrow on.
		if (globalLastWeekPercentage < 1)
		{
            GlobalPositionUpImage.gameObject.SetActive(false);
            GlobalPositionDownImage.gameObject.SetActive(false);
        }

		// When the locale has no board, only the arrows are hidden, and the local texts and flag
		// keep whatever they showed before.
		LeaderboardData.LeaderBoardInfo leaderboard = SingletonBehaviour<LeaderboardData>.Instance.GetLocalLeaderboard(GameProgress.Current.Locale);
		if (leaderboard != null)
		{
			LocalTitleText.text = Localization.Get("Local position ($1):", GameProgress.Current.Locale);
			int locPercentage = leaderboard.Percentage;
			int locLastWeekPercentage = leaderboard.PreviousPercentage;

			LocalPercentageText.text = Localization.Get("$1%", locPercentage);

			if (locLastWeekPercentage < 1)
			{
				LocalLastWeekPercentageText.text = Localization.Get("Last week N/A");
			}
			else
			{
				LocalLastWeekPercentageText.text = Localization.Get("Last week TOP $1%", locLastWeekPercentage);
			}
			
			LocalFlagImage.sprite = FlagImageCatalog.Instance.Flag(GameProgress.Current.Locale);

			// Same arrow rule as for the global board: a higher percentage means a lower rank.
			if (locPercentage > locLastWeekPercentage)
			{
				LocalPositionUpImage.gameObject.SetActive(false);
				LocalPositionDownImage.gameObject.SetActive(true);
			}
			else if (locLastWeekPercentage > locPercentage)
			{
				LocalPositionUpImage.gameObject.SetActive(true);
				LocalPositionDownImage.gameObject.SetActive(false);
			}
			
			if (locLastWeekPercentage < 1)
			{
				LocalPositionUpImage.gameObject.SetActive(false);
				LocalPositionDownImage.gameObject.SetActive(false);
			}
		}
		else
		{
			LocalPositionUpImage.gameObject.SetActive(false);
			LocalPositionDownImage.gameObject.SetActive(false);
		}

		// The neighbor lists update only when both neighbor boards exist; otherwise the rows keep
		// their previous content.
		if (SingletonBehaviour<LeaderboardData>.Instance.m_globalNeighborLeaderboard != null && SingletonBehaviour<LeaderboardData>.Instance.m_countryNeighborLeaderboard != null)
		{
			updateNeighborList(SingletonBehaviour<LeaderboardData>.Instance.m_globalNeighborLeaderboard.LeaderboardEntries,
			                   GlobalNeighborsContainer.GetComponentsInChildren<PlayerRow>(true));

			updateNeighborList(SingletonBehaviour<LeaderboardData>.Instance.m_countryNeighborLeaderboard.LeaderboardEntries,
			                   CountryNeighborsContainer.GetComponentsInChildren<PlayerRow>(true));
		}
    }

	/// <summary>
	/// Needs exactly five rows. It fills them in order from the first five entries, then hides two
	/// so that three consecutive rows stay visible around the player.
	/// </summary>
	private void updateNeighborList(List<LeaderboardData.LeaderboardEntry> entries,
	                                PlayerRow[] rows)
	{
		// With any other row count it logs and returns without touching the rows.
		if (rows.Length != 5)
		{
			Logging.Log("wrong number of leaderboard neighbor entries!!");
			return;
		}

		// Everything is hidden first so that rows beyond entries.Count stay hidden. For example,
		// with three entries only rows 0 to 2 are switched back on.
		for (int i = 0 ; i < 5 ; ++i)
		{
			rows[i].gameObject.SetActive(false);
		}

		int selfIndex = -1;

		for (int i = 0 ; i < 5 ; ++i)
		{
			if (i >= entries.Count)
			{
				break;
			}

			rows[i].gameObject.SetActive(true);

			LeaderboardData.LeaderboardEntry entry = entries[i];

			LeaderboardList.leaderboardEntryToPlayerRow(entry, rows[i], entry.Ranking, entry.UID == GameProgress.Current.UID, true);

			if (entry.UID == GameProgress.Current.UID)
			{
				selfIndex = i;
			}
		}

		// If the player is at row 0 or 1, rows 0 to 2 stay visible; at row 3 or 4, rows 2 to 4
		// stay visible. Otherwise, at row 2 or when the player is absent (-1), rows 1 to 3 stay
		// visible. For example, self at 4 hides rows 0 and 1.
		if (selfIndex == 0 || selfIndex == 1)
		{
			rows[3].gameObject.SetActive(false);
			rows[4].gameObject.SetActive(false);
		}
		else if (selfIndex == 4 || selfIndex == 3)
		{
			rows[0].gameObject.SetActive(false);
			rows[1].gameObject.SetActive(false);
		}
		else
		{
			rows[0].gameObject.SetActive(false);
			rows[4].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Overwrites the player's own entry with current earnings times 60, then sorts the board by
	/// earnings in descending order. The player's place in the list therefore follows present
	/// earnings rather than the stored value.
	/// </summary>
	private void RefreshOwnRevenueAndRank(LeaderboardData.LeaderBoardInfo leaderboard)
	{
		foreach (LeaderboardData.LeaderboardEntry entry in leaderboard.LeaderboardEntries)
		{
			if (entry.UID == GameProgress.Current.UID)
			{
				entry.Earnings = GameProgress.Current.Earnings * 60;
			}
		}

		// List.Sort is not stable, so entries with equal earnings may swap places.
		leaderboard.LeaderboardEntries.Sort(delegate(LeaderboardData.LeaderboardEntry a, LeaderboardData.LeaderboardEntry b) {
			if (a.Earnings > b.Earnings)
			{
				return -1;
			}
			if (a.Earnings < b.Earnings)
			{
				return 1;
			}
			return 0;
		});
	}

	/// <summary>
	/// Rebuilds the countdown text every frame while the panel is active.
	/// </summary>
	public void Update()
    {
        ResetTimeText.text = Localization.Get("Reset in $1",
                                              SingletonBehaviour<LeaderboardData>.Instance.GetResetTimeLeftText());
    }

	public void ShowGlobalTop100()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		GameObject listObject = Instantiate(LeaderboardListPrefab);
		LeaderboardData.LeaderBoardInfo leaderboard = SingletonBehaviour<LeaderboardData>.Instance.GetGlobalLeaderboard();
		// Sorted before SetData so the new list shows the re-ordered entries.
		RefreshOwnRevenueAndRank(leaderboard);
		listObject.GetComponentInChildren<LeaderboardList>().SetData(leaderboard);
		listObject.GetComponentInChildren<LeaderboardList>().TitleText.text = "Global top 100";
	}

	public void ShowLocalTop100()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		GameObject listObject = Instantiate(LeaderboardListPrefab);
		// With no board for the player's locale the list opens empty.
		LeaderboardData.LeaderBoardInfo leaderboard = SingletonBehaviour<LeaderboardData>.Instance.GetLocalLeaderboard(GameProgress.Current.Locale) ?? new LeaderboardData.LeaderBoardInfo();
		RefreshOwnRevenueAndRank(leaderboard);
		listObject.GetComponentInChildren<LeaderboardList>().SetData(leaderboard);
		listObject.GetComponentInChildren<LeaderboardList>().TitleText.text = GameProgress.Current.Locale + " top 100";
	}
}
