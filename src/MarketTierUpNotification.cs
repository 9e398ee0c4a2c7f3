/*
 * Celebrates a market tier-up. On each business update it compares the revenue bonus of the lowest
 * business level with the last one seen, and when the bonus rises it plays a sound and starts a
 * timed sequence. The sequence shows the hand animation and camera shake, triggers the level-up
 * animation after 1 second and the bonus badge after 6, and hides the hand objects after 10.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Animator))]
public class MarketTierUpNotification : MarketUIComponent
{
	public GameObject MoneyParticles;

	public GameObject HandShakeCamera;

	public GameObject HandAnimationHolder;

	public GameObject TierUpBonusBadge;

	private int m_lastBonus;

	private int m_currentMinLevel = -1;

	private BusinessRowAnimator[] m_animatorRows;

	protected override void OnBusinessUpdate()
	{
		int lowestBusinessLevel = Economy.Model.GetLowestBusinessLevel(Data);
		int revenueBonus = Economy.Model.BusinessLevels.Levels[lowestBusinessLevel].RevenueBonus;
		// m_currentMinLevel is -1 until the first update, so the first reading only records a
		// baseline. After that, for example, a bonus going from 5 to 10 celebrates, while 10 to 10
		// does not.
		if (m_currentMinLevel >= 0 && revenueBonus > m_lastBonus)
		{
			SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_celebration");
			startMarketTierUpAnimation();
		}
		m_currentMinLevel = lowestBusinessLevel;
		m_lastBonus = revenueBonus;
	}

	public void startMarketTierUpAnimation()
	{
		int lowestBusinessLevel = Economy.Model.GetLowestBusinessLevel(Data);
		int revenueBonus = Economy.Model.BusinessLevels.Levels[lowestBusinessLevel].RevenueBonus;
		TierUpBonusBadge.GetComponentInChildren<TextMeshProUGUI>().SetText("+" + revenueBonus + "%");
		HandAnimationHolder.SetActive(true);
		HandShakeCamera.SetActive(true);
		HandAnimationHolder.GetComponent<HandAnimationHolderControl>().startAnimation(MoneyParticles, 3f);
		Invoke("ShowMarketLevelUpAnimation", 1f);
		Invoke("ShowTierUpBonusBadge", 6f);
		Invoke("HideHandAnimationHolder", 10f);
	}

	private void HideHandAnimationHolder()
	{
		HandShakeCamera.SetActive(false);
		HandAnimationHolder.SetActive(false);
	}

	private void ShowTierUpBonusBadge()
	{
		TierUpBonusBadge.GetComponent<Animator>().SetTrigger("MarketTierLevelUp");
	}

	private void ShowMarketLevelUpAnimation()
	{
		GetComponent<Animator>().SetTrigger("MarketLevelUp");
	}

	public void ShowLevelUpNotification()
	{
	}

	public void TriggerBusinessAnimation(int business)
	{
		// Index 4 also plays the whole-market boost sound. Indexes follow the order
		// GetComponentsInChildren returned at start.
		if (business == 4)
		{
			SingletonBehaviour<Audio>.Instance.Event("ui/market/ui_wholemarket_boost");
		}
		m_animatorRows[business].TriggerMarketLevelUp();
	}

	protected override void OnStart()
	{
		m_currentMinLevel = -1;
		m_animatorRows = GetComponentsInChildren<BusinessRowAnimator>();
	}
}
