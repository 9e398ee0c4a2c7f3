/*
 * Colors a market background through an ImageColorAnimator, adding one when missing, and applies a
 * fixed tint with the color effect enabled when the market has no data.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SYRIVO.GameShared;

public class MarketBackgroundColor : MarketUIComponent
{
	private ImageColorAnimator m_color;

	private void Start () {
		m_color = GetComponent<ImageColorAnimator>();
		if (m_color == null) {
			m_color = gameObject.AddComponent<ImageColorAnimator>();
		}
		SetMarketColor();
	}
	
	private void SetMarketColor ()
	{
		if (Data == null) {
			m_color.ColorEnabled = true;
			m_color.Color = Extensions.FromU32(m_color.Color, 0x0080b9e4u);
		}
	}
}
