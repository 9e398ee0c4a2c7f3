/*
 * Shows the tier of the market's lowest business level, looked up in the business level table. It
 * refreshes at start and on business changes in this market, and is skipped while Data is null.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(TextMeshProUGUI))]
public class MarketTierText : MarketUIComponent
{
	protected override void OnBusinessUpdate()
	{
		if (Data != null)
		{
			int lowestBusinessLevel = Economy.Model.GetLowestBusinessLevel(Data);
			int tier = Economy.Model.BusinessLevels.Levels[lowestBusinessLevel].Tier;
			GetComponent<TextMeshProUGUI>().text = tier.ToString();
		}
	}

	protected override void OnStart()
	{
		OnBusinessUpdate();
	}
}
