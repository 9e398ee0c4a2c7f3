/*
 * Writes the economy model's tier upgrade earnings value for this market as "+N%" into the label,
 * once at start.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class MarketTierUpBonus : MarketUIComponent
{
	protected override void OnStart()
	{
		int bonus = Economy.Model.EarningsPerMinuteMarketTierUpgradeWas(Data);
		GetComponent<TextMeshProUGUI>().text = "+" + bonus + "%";
	}
}
