using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward line of the leaderboard claim panel: LeaderboardClaim shows the image of the reward
/// kind and writes the amount.
/// </summary>
public class LeaderboardReward : MonoBehaviour
{
    public Image SpinsImage;
    public Image CashImage;
    public Image HardCurrencyImage;
    public Image CustomersImage;
    public Image InnovationTokensImage;
    public TextMeshProUGUI RewardText;
}
