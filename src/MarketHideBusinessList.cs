/*
 * Wires this object's Button so that a click plays the select sound and asks the parent WorldMap
 * to hide the market info. Existing listeners are cleared first, so re-enabling never stacks
 * handlers.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;
public class MarketHideBusinessList : MarketUIComponent
{
	private WorldMap m_map;

	private void ToggleOverlay()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		m_map.HideMarketInfo();
	}

	private void OnEnable()
	{
		m_map = GetComponentInParent<WorldMap>();
		GetComponent<Button>().onClick.RemoveAllListeners();
		GetComponent<Button>().onClick.AddListener(ToggleOverlay);
	}
}
