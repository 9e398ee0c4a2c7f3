/*
 * Shows the revenue bonus of the market's lowest business level as "+N%". It refreshes at start
 * and on each business purchase or upgrade in this market, and writes nothing while Data is null.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(TextMeshProUGUI))]
public class MarketTierBonus : MarketUIComponent
{
	protected override void OnBusinessUpdate()
	{
		if (Data != null)
		{
			int lowestBusinessLevel = Economy.Model.GetLowestBusinessLevel(Data);
			int revenueBonus = Economy.Model.BusinessLevels.Levels[lowestBusinessLevel].RevenueBonus;
			GetComponent<TextMeshProUGUI>().text = "+" + revenueBonus + "%";
		}
	}

	protected override void OnStart()
	{
		OnBusinessUpdate();
	}
}
