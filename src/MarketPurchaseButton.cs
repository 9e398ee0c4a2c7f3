/*
 * Purchase button for a market. It is interactable only while the economy model reports that the
 * market can be bought, and this is rechecked on every economy update. A click plays the select
 * sound and buys the market by its code.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Button))]
public class MarketPurchaseButton : MarketUIComponent
{
	protected override void OnEconomyUpdate()
	{
		if (Economy.Model.CanPurchase(Market))
		{
			GetComponent<Button>().interactable = true;
		}
		else
		{
			GetComponent<Button>().interactable = false;
		}
	}

	public void OnClick()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		Economy.Model.PurchaseMarket(Market.Code);
	}

	protected override void OnStart()
	{
		GetComponent<Button>().onClick.RemoveAllListeners();
		GetComponent<Button>().onClick.AddListener(OnClick);
		OnEconomyUpdate();
	}
}
