/*
 * Fills a reward summary for a finished PvP event: the rank goes into a localized sentence, and
 * each of the three reward blocks is shown only for a positive amount. For example, Refresh(2, 0,
 * 150, 0) shows rank 2 and only the customer block, labelled 150.
 */
using UnityEngine;
using TMPro;
using SYRIVO.GameShared;

#pragma warning disable 0649

public class PvPEventClaimPopup : MonoBehaviour
{
	public TextMeshProUGUI RankText;
	public GameObject InnovationReward;
	public GameObject CustomerReward;
	public GameObject CurrencyReward;

	public void Refresh(int rank, int innovationTokens, int customers, int currency)
	{
		RankText.text = Localization.Get("Your rank #$1 rewarded you:", rank);

		if (innovationTokens > 0)
		{
			InnovationReward.SetActive(true);
			// The amount goes into the first TextMeshProUGUI found under the block, so the value
			// label must be the first text in that hierarchy.
			InnovationReward.GetComponentInChildren<TextMeshProUGUI>().text = "" + innovationTokens;
		}
		else
		{
			InnovationReward.SetActive(false);
		}

		if (customers > 0)
		{
			CustomerReward.SetActive(true);
			CustomerReward.GetComponentInChildren<TextMeshProUGUI>().text = "" + customers;
		}
		else
		{
			CustomerReward.SetActive(false);
		}

		if (currency > 0)
		{
			CurrencyReward.SetActive(true);
			CurrencyReward.GetComponentInChildren<TextMeshProUGUI>().text = "" + currency;
		}
		else
		{
			CurrencyReward.SetActive(false);
		}
	}
}
