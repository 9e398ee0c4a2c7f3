/*
 * Presents last week's leaderboard rewards once per reset period. CheckForClaims runs on enable
 * and on every leaderboard update. For the global board and the player's locale board, it maps
 * last week's percentage to a bracket reward, opens the panel and shows that board's button and
 * reward icons. A claim grants the reward, records the current ResetTime so later checks stop, and
 * hides its button; when both buttons are hidden the close button appears, and Close clears the
 * icons.
 */
using TMPro;
using UnityEngine;

public class LeaderboardClaim : MonoBehaviour
{
	public LeaderboardReward RewardPrefab;
	public GameObject LocalClaimButton;
	public GameObject LocalBackground;
	public GameObject GlobalClaimButton;
	public GameObject GlobalBackground;
	public GameObject GlobalRewardHolder;
	public GameObject LocalRewardHolder;
	public GameObject ClaimPanel;
	public TextMeshProUGUI LocalResultText;
	public TextMeshProUGUI GlobalResultText;
	public GameObject CloseButton;
	
	private void OnEnable()
	{
		// Closed on every enable so that CheckForClaims, which skips while the panel is open, can
		// open it again.
		ClaimPanel.SetActive(false);
		CheckForClaims();
		GameProgress.OnLeaderboardUpdate += CheckForClaims;
	}
	
	private void OnDisable()
	{
		GameProgress.OnLeaderboardUpdate -= CheckForClaims;
	}
	
	public void CheckForClaims()
	{
		LeaderboardData data = SingletonBehaviour<LeaderboardData>.Instance;
		// Last week's rewards are claimed once: the claim records the week by its reset time. An open
		// panel already shows them.
		if (data.GetGlobalLeaderboard() == null || GameProgress.Current.LeaderboardClaimedReset == data.ResetTime || ClaimPanel.activeSelf)
		{
			return;
		}
		ShowClaim(data.GetGlobalLeaderboard(), true, GlobalClaimButton, GlobalBackground, GlobalRewardHolder, GlobalResultText);
		// A missing locale board makes ShowClaim return, so only the global reward shows.
		ShowClaim(data.GetLocalLeaderboard(GameProgress.Current.Locale), false, LocalClaimButton, LocalBackground, LocalRewardHolder, LocalResultText);
	}

	/// <summary>
	/// Shows the reward of the bracket that last week's percentage earns; its claim button gives it.
	/// </summary>
	private void ShowClaim(LeaderboardData.LeaderBoardInfo board, bool global, GameObject button, GameObject background, GameObject holder, TextMeshProUGUI text)
	{
		// A previous percentage of 0 or less gives no claim, and so does a percentage beyond the
		// last bracket (null name).
		string name = board != null && board.PreviousPercentage > 0 ? GetRewardName(board.PreviousPercentage, global) : null;
		if (name == null)
		{
			return;
		}
		// Only the first ShowClaim call actually opens and resets the panel; the second call finds
		// it open and keeps the first board's button visible.
		SetValues();
		button.SetActive(true);
		background.SetActive(true);
		text.text = Localization.Get("Last week TOP $1%", board.PreviousPercentage);
		AddRewardObjects(holder.transform, Economy.Engine.Configuration.RewardConfiguration.FindReward(name));
		// Cleared so that a button shown again grants only once per click.
		button.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
		button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
		{
			Economy.Engine.Rewards.ClaimReward(name, "leaderboard");
			GameProgress.Current.LeaderboardClaimedReset = SingletonBehaviour<LeaderboardData>.Instance.ResetTime;
			button.SetActive(false);
			CheckAreAllClaimed();
		});
	}
	
	/// <summary>
	/// Opens the panel with both claim buttons, both backgrounds and the close button hidden;
	/// ShowClaim then turns on only the boards that have a reward.
	/// </summary>
	public void SetValues()
	{
		if (ClaimPanel.activeSelf)
		{
			return;
		}
		
		ClaimPanel.SetActive(true);
		CloseButton.SetActive(false);
		GlobalClaimButton.SetActive(false);
		GlobalBackground.SetActive(false);
		LocalClaimButton.SetActive(false);
		LocalBackground.SetActive(false);
	}
	
	public void Close()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		// Removes every icon that AddRewardObjects created, so the next showing starts with empty
		// holders.
		Transform[] children = TransformCategory.GetChildren(GlobalRewardHolder.transform, false);
		for (int i = children.Length - 1 ; i >= 0 ; --i)
		{
			Destroy(children[i].gameObject);
		}
		children = TransformCategory.GetChildren(LocalRewardHolder.transform, false);
		for (int i = children.Length - 1 ; i >= 0 ; --i)
		{
			Destroy(children[i].gameObject);
		}
		ClaimPanel.SetActive(false);
	}

	/// <summary>
	/// Takes the first row in configuration order whose Percentage is at least the given value.
	/// With brackets 1, 5 and 10, a value of 3 gets the row for 5, and 12 returns null.
	/// </summary>
	private string GetRewardName(int percentage, bool global)
	{
		foreach (SYRIVO.GameShared.LeaderboardBracketConfigurationRow row in Economy.Engine.Configuration.LeaderboardBracketConfiguration.Configurations)
		{
			if (row.Percentage >= percentage)
			{
				return global ? row.GlobalRewardName : row.LocalRewardName;
			}
		}
		return null;
	}

	/// <summary>
	/// Adds one prefab icon per reward kind with a positive amount.
	/// </summary>
	private void AddRewardObjects(Transform parent, SYRIVO.GameShared.RewardConfigurationRow reward)
	{
		if (reward.Spins > 0)
		{
			LeaderboardReward spins = Instantiate(RewardPrefab);
			spins.transform.SetParent(parent, false);
			spins.SpinsImage.gameObject.SetActive(true);
			spins.RewardText.text = string.Empty + reward.Spins;
		}
		if (reward.Cash > 0)
		{
			LeaderboardReward cash = Instantiate(RewardPrefab);
			cash.transform.SetParent(parent, false);
			cash.CashImage.gameObject.SetActive(true);
			cash.RewardText.text = SYRIVO.GameShared.Format.Money(reward.Cash * 100);
		}
		if (reward.RevenueMinutes > 0)
		{
			LeaderboardReward revenueMinutes = Instantiate(RewardPrefab);
			revenueMinutes.transform.SetParent(parent, false);
			revenueMinutes.CashImage.gameObject.SetActive(true);
			// Shown as the minutes times current earnings: 30 minutes at earnings 200 shows 6000
			// formatted as money.
			revenueMinutes.RewardText.text = SYRIVO.GameShared.Format.Money(reward.RevenueMinutes * Economy.Engine.Player.Earnings);
		}
		if (reward.HardCurrency > 0)
		{
			LeaderboardReward hardCurrency = Instantiate(RewardPrefab);
			hardCurrency.transform.SetParent(parent, false);
			hardCurrency.HardCurrencyImage.gameObject.SetActive(true);
			hardCurrency.RewardText.text = string.Empty + reward.HardCurrency;
		}
		if (reward.Customers > 0)
		{
			LeaderboardReward customers = Instantiate(RewardPrefab);
			customers.transform.SetParent(parent, false);
			customers.CustomersImage.gameObject.SetActive(true);
			customers.RewardText.text = SYRIVO.GameShared.Format.Customers(reward.Customers);
		}
		if (reward.InnovationTokens > 0)
		{
			LeaderboardReward innovationTokens = Instantiate(RewardPrefab);
			innovationTokens.transform.SetParent(parent, false);
			innovationTokens.InnovationTokensImage.gameObject.SetActive(true);
			innovationTokens.RewardText.text = string.Empty + reward.InnovationTokens;
		}
	}
	
	private void CheckAreAllClaimed()
	{
		// A board that never showed its button counts as done, because SetValues hid that button.
		if (!GlobalClaimButton.activeSelf && !LocalClaimButton.activeSelf)
		{
			CloseButton.SetActive(true);
		}
	}
}
