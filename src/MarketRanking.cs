/*
 * Shows the player's ranking for this market, or "..." while rankings are unavailable. Economy
 * updates retry only until a ranking has been written once. After that the text stays as it is
 * until the next OnStart resets the flag.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(TextMeshProUGUI))]
public class MarketRanking : MarketUIComponent
{
	private bool m_rankingUpdated;

	protected override void OnStart()
	{
		m_rankingUpdated = false;
		RefreshRankingText();
	}

	protected override void OnEconomyUpdate()
	{
		if (!m_rankingUpdated)
		{
			RefreshRankingText();
		}
	}

	private void RefreshRankingText()
	{
		if (SingletonBehaviour<PlayerRankings>.Instance.Available)
		{
			int playerRankingForArea = SingletonBehaviour<PlayerRankings>.Instance.GetPlayerRankingForArea(Market.Code);
			GetComponent<TextMeshProUGUI>().text = playerRankingForArea.ToString();
			m_rankingUpdated = true;
		}
		else
		{
			GetComponent<TextMeshProUGUI>().text = "...";
		}
	}
}
