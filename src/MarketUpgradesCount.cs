/*
 * Shows the number of available upgrades or level-ups for the market and rewrites it on each
 * economy update.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(TextMeshProUGUI))]
public class MarketUpgradesCount : MarketUIComponent
{
	protected override void OnEconomyUpdate()
	{
		GetComponent<TextMeshProUGUI>().text = Economy.Model.CountAvailableUpgradesOrLevelUps(Market).ToString();
	}
}
