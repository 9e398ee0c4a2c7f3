/*
 * Handles taps on a market button: a tap that did not follow a drag opens market info when the
 * area is connected or owned, and otherwise plays a short punch-scale shake.
 */
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Button))]
public class MarketButton : MarketUIComponent, IDragHandler
{
	private bool m_dragging;
	private bool m_animating;

	public void OnClick ()
	{
		Audio.Instance.Event("ui/general/ui_select");
		// The select sound plays on every click, and the drag flag is cleared afterwards, so a
		// drag suppresses only the click that ends it.
		if (m_dragging == false) {
			if (Economy.Model.GetConnectionToArea(Market.Code) != SYRIVO.GameShared.ConnectionType.None || Economy.Model.OwnsArea(Market.Code)) {
				GetComponentInParent<WorldMap>().ShowMarketInfo(Market.Code);
			} else if (m_animating == false) {
				// m_animating blocks overlapping punch tweens until the 0.3 second tween
				// completes.
				m_animating = true;
				transform.DOPunchScale(Vector3.one * 0.5f, 0.3f, 3).OnComplete(()=>{m_animating = false;});
			}
		}
		m_dragging = false;
	}

	protected override void OnStart () {
		// Removing all listeners first leaves OnClick as the button's only handler, including any
		// set in the inspector.
		GetComponent<Button>().onClick.RemoveAllListeners();
		GetComponent<Button>().onClick.AddListener(OnClick);
		m_animating = false;
	}

	public void OnDrag (PointerEventData eventData)
	{
		m_dragging = true;
	}
}
