/*
 * Shows one task's description and progress bar and claims its reward. SetTask stores the tracker
 * and reward and draws them. Update redraws when the value changes and claims once the task is
 * complete, both held back while UIEventHandler's TaskCompletion lock is taken. Claim runs a
 * DOTween timeline: shine, reward popups, collapse, then ClaimAndDestroy claims the reward, lifts
 * the touch lock and destroys the parent object.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskDetails : MonoBehaviour
{
	public Image ProgressBar;
	public TextMeshProUGUI ProgressText;
	public TextMeshProUGUI Description;
	public Image ShineImage;

	RewardConfigurationRow m_reward;

	/// <summary>
	/// Starts at -1 so the first differing tracker value triggers a redraw.
	/// </summary>
	long m_previousValue = -1;
	/// <summary>
	/// Update calls Claim every frame while the task is complete, so this flag keeps the claim
	/// timeline from starting twice.
	/// </summary>
	bool m_claimAnimationInProgress;
	ITaskTracker m_tracker;
	TaskOverlay m_overlay;
	public bool IsComplete { get { return m_tracker != null && m_tracker.IsComplete(); } }
	public ITaskTracker Task { get { return m_tracker; } }

	void OnEnable()
	{
		m_overlay = TransformCategory.FindComponentInParents<TaskOverlay>(transform);
	}

	void OnDisable()
	{

	}

	public void SetTask(ITaskTracker tracker, RewardConfigurationRow reward)
	{
		m_reward = reward;
		m_tracker = tracker;
		ShowValues();
	}

	string GetTaskValue(TaskType taskType, long value)
	{
		switch (taskType)
		{
			case TaskType.Get_X_Customers:
				return Format.Customers(value);
			case TaskType.IncreaseEarnRateTo_X:
				return Format.Money(value);
			default:
				return value.ToString();
		}
	}

	void ShowValues()
	{
		if (m_tracker.Config.Type == TaskType.UpgradeBusiness_B_X_Times)
		{
			// For this task type, Values[1] is used as the key for both the business and its area.
			var upgradedBusiness = Economy.Model.GetBusiness((int)m_tracker.Data.Values[1]);
			Description.text = "Upgrade " + upgradedBusiness.Name + " in " + Economy.Model.GetAreaWithKey((int)m_tracker.Data.Values[1]).Name;
		}
		else
		{
			Description.text = Localization.Get(m_tracker.Config.Description);
		}
		ProgressText.text = string.Format("{0}/{1}", GetTaskValue(m_tracker.Config.Type, m_tracker.Value), GetTaskValue(m_tracker.Config.Type, m_tracker.GetMaxValue()));
		// Fill ratio; for example, value 30 with max 120 gives 0.25.
		ProgressBar.fillAmount = (float)m_tracker.Value / (float)m_tracker.GetMaxValue();
		m_previousValue = m_tracker.Value;
	}

	void Update()
	{
		// With no TopBar instance, values are redrawn every frame.
		if (TopBar.Instance == null || (!SingletonPersistentBehaviour<UIEventHandler>.Instance.IsTaskCompletionLocked() && m_tracker != null && m_tracker.Value != m_previousValue))
		{
			ShowValues();
		}

		if (m_tracker.IsComplete() && !SingletonPersistentBehaviour<UIEventHandler>.Instance.IsTaskCompletionLocked())
		{
			Claim();
		}
	}

	void CreateRewardEffect(Vector2 screenpos, TopBar.IconType target, string text, BigInt value)
	{
		// A random offset of up to 50 units keeps popups from stacking exactly.
		var offset = UnityEngine.Random.insideUnitCircle * 50;
		EffectContainer.Instance.CreateTextPopup(screenpos + offset, text, target);
		EffectContainer.Instance.CreateIconPopup(screenpos + offset, target, value);
	}

	public void Claim()
	{
		if (m_claimAnimationInProgress)
			return;

		if (m_tracker != null && m_tracker.IsComplete())
		{
			Audio.Instance.Event("ui/general/ui_task_complete");

			m_claimAnimationInProgress = true;
			// Touches stay blocked from here until ClaimAndDestroy.
			TouchBlocker.Instance.SetLock(true);
			ShineImage.gameObject.SetActive(true);

			// Timeline: shine over 1 s, wait 1 s, reward popups at 2 s, wait 0.5 s, collapse over
			// 0.5 s, claim at 3 s.
			var s = DOTween.Sequence();
			s.Append(ShineImage.DOFillAmount(100, 1f).SetEase(Ease.OutCubic));
			s.AppendInterval(1f);
			s.AppendCallback(AnimateRewards);
			s.AppendInterval(0.5f);
			s.Append(transform.DOScaleY(0, .5f).SetEase(Ease.OutCubic));
			s.AppendCallback(ClaimAndDestroy);
		}
	}

	void AnimateRewards()
	{
		var overlay = TransformCategory.FindComponentInParents<TaskOverlay>(transform);
		var pos = overlay.Camera.WorldToScreenPoint(Description.transform.position);
		if (m_reward != null)
		{
			if (m_reward.Customers > 0)
				CreateRewardEffect(pos, TopBar.IconType.Customer, Format.Customers(m_reward.Customers), m_reward.Customers);
			if (m_reward.Cash > 0)
				CreateRewardEffect(pos, TopBar.IconType.Cash, Format.Money(m_reward.Cash), m_reward.Cash);
			if (m_reward.RevenueMinutes > 0)
			{
				// Revenue minutes times current earnings; for example, 10 minutes at 250 gives
				// 2500 cash.
				var cash = (long) m_reward.RevenueMinutes*Economy.Engine.Player.Earnings;
				CreateRewardEffect(pos, TopBar.IconType.Cash, Format.Money(cash), cash);
			}
			if (m_reward.HardCurrency > 0)
				CreateRewardEffect(pos, TopBar.IconType.HardCurrency, Format.Customers(m_reward.HardCurrency), m_reward.HardCurrency);
			if (m_reward.Spins > 0)
				CreateRewardEffect(pos, TopBar.IconType.Spins, Format.Customers(m_reward.Spins), (long) m_reward.Spins);
		}
	}

	public void Destroy()
	{
		// Uses the overlay found in OnEnable, then destroys the parent object that holds this row.
		m_overlay.RemoveTaskTracker(Task);
		Destroy(transform.parent.gameObject);
	}

	void ClaimAndDestroy()
	{
		// The reward is claimed only after the animation ends, just before the row is removed.
		m_tracker.ClaimReward();
		TouchBlocker.Instance.SetLock(false);
		Destroy();
	}
}
