/*
 * Fills an Image each frame with the fraction of the current production cycle elapsed since the
 * business's last production, and returns it to empty at each cycle end. A drop in the fill means
 * a cycle has just completed, so the bar then emits particles and shows a cash text for one
 * cycle's earnings.
 */
using UnityEngine;
using UnityEngine.UI;
using static Economy;
using SYRIVO.GameShared;

public class BusinessTokenProgressBar : BusinessUIComponent
{
	private Image m_image;
	private long m_lastProduction;
	private BusinessRowAnimator m_businessRowAnimator;
	private ParticleSystem m_particleSystem;
	private TextFader m_textFader;

	private void UpdateProgressBar()
	{
		if (Data != null) {
			// A business bought after the start takes its LastProduction once it has data.
			if (m_lastProduction == 0) {
				m_lastProduction = Data.LastProduction * 1000;
			}
			var now = TimeUtility.EpochMilliSeconds ();
			float cycleTime = Model.CycleTime (Data) * 10;
			float elapsedTime = now - m_lastProduction;
			// The remainder starts over at each cycle: with cycleTime 5000 and 12000 elapsed, part
			// is 2000 and the fill is 0.4.
			float part = elapsedTime % cycleTime;
			var newFillAmount = Mathf.Min(1,part/cycleTime);
			if (m_image.fillAmount > newFillAmount && m_particleSystem != null) {
				m_particleSystem.Emit (10);
				m_textFader.CreateCashFader (Model.EarningsPerCycle (Data) );
			}
			m_image.fillAmount = newFillAmount;
		} else {
			m_image.fillAmount = 0;
		}
	}

	protected override void OnStart ()
	{
		if (Data != null) {
			m_lastProduction = Data.LastProduction * 1000;
		}
		m_businessRowAnimator = GetComponentInParent<BusinessRowAnimator> ();
		m_particleSystem = GetComponentInChildren<ParticleSystem> ();
		m_textFader = GetComponentInChildren<TextFader> ();
		m_image = GetComponent<Image> ();
		m_image.fillAmount = 0;
	}

	void Update()
	{
		if (m_image)
		{
			UpdateProgressBar ();
		}
	}
}
