/*
 * Shows a market's earnings per hour, and optionally the revenue bonus of its lowest business
 * level.
 */
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TextMeshProUGUI))]
public class MarketEarnings : MarketUIComponent
{
	public bool AddBonusPrefix = true;

	protected override void OnBusinessUpdate () {
		int level = Economy.Model.GetLowestBusinessLevel(Data);
		int bonus = Economy.Model.BusinessLevels.Levels[level].RevenueBonus;
		string prefix = string.Empty;
		// The suffix appears only for a positive bonus, e.g. 10 gives " with +10% market level
		// bonus".
		if (AddBonusPrefix && bonus > 0) {
			prefix = " with +" + bonus + "% market level bonus";
		}
		// Earnings are multiplied by 60, e.g. 5 shows as 300 with a dollar sign and "/h".
		GetComponent<TextMeshProUGUI>().text = Format.MoneyWithDollarSign(Data.Earnings * 60) + "/h" + prefix;
	}
}
