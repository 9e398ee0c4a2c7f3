/*
 * On each enable, hides the one-time rewards panel if the Facebook login reward was already given.
 * It then fills the spin, hard-currency and cash labels from the "FacebookReward" reward entry.
 */
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

public class FacebookBenefitsCanvas : MonoBehaviour
{
	public GameObject OneTimeRewardsPanel;

	public TextMeshProUGUI SpinText;

	public TextMeshProUGUI HardCurrencyText;

	public TextMeshProUGUI CashText;

	public void OnEnable()
	{
		PlayerData current = GameProgress.Current;
		if (current != null && current.FacebookLoginRewardGiven)
		{
			OneTimeRewardsPanel.SetActive(false);
		}
		SpinText.text = string.Empty + RewardConfiguration.GetSpins("FacebookReward");
		HardCurrencyText.text = string.Empty + RewardConfiguration.GetHardCurrency("FacebookReward");
		CashText.text = string.Empty + RewardConfiguration.GetCash("FacebookReward");
	}
}
