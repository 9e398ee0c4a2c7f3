/*
 * Writes the area's name into the attached TextMeshPro label when the base class runs OnStart.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(TextMeshProUGUI))]
public class MarketName : MarketUIComponent
{
	protected override void OnStart()
	{
		GetComponent<TextMeshProUGUI>().text = Market.Name;
	}
}
