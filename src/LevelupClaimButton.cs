/*
 * Drives one level-up envelope. SetRewards or SetCashReward stores the reward, finds the parent
 * LevelUp and shows the matching icon and amount. Claim plays the monkey animation and refreshes
 * the top bar for the reward type. It then runs two tween sequences: one moves and opens the
 * envelope, the other slides its paper out. CompleteAnimation finishes both and asks the parent
 * whether every reward is claimed, and the parent uses IsAnimating to skip running animations.
 */
using System;
using SYRIVO.GameShared;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class LevelUpClaimButton : MonoBehaviour
{
	public TMPro.TextMeshProUGUI AmountText;
	public Image SpinIcon;
	public Image CashIcon;
	public Image HardCurrencyIcon;
	public Image CustomersIcon;
	public Image InnovationIcon;
	public Image SpinnerJackpot;
	public Image SpinnerChanceSector;
	public Image MarketExpansion;
	public Image SpinnerStealSector;
	public GameObject ClaimButton;
	public SkeletonGraphic OpeningAnimation;
	public RectTransform Paper;
	public RectTransform PaperTarget;
	public GameObject FrontAndPaperContainer;
	public TextPopupAnimator PopupAnimator;
	/// <summary>
	/// Set in SetRewards or SetCashReward, so one of them must run before Claim.
	/// </summary>
	private LevelUp m_parent;
	private PlayerLevelModel.LevelUpRewardType m_rewardType;
	/// <summary>
	/// Holds non-cash amounts; cash uses m_cashRewardValue because it is a BigInt.
	/// </summary>
	private long m_rewardValue;
	private BigInt m_cashRewardValue;

	private bool m_animationRunning;
	private Sequence m_movementSequence;
	private Sequence m_paperSequence;

	public void SetCashReward(BigInt value)
	{
		m_parent = GetComponentInParent<LevelUp>();
		m_rewardType = PlayerLevelModel.LevelUpRewardType.Cash;
		m_cashRewardValue = value;

		SetButtonAndIcon();
	}

	public void SetRewards(PlayerLevelModel.LevelUpRewardType rewardType, long rewardValue)
	{
		m_parent = GetComponentInParent<LevelUp>();
		m_rewardType = rewardType;
		m_rewardValue = rewardValue;

		SetButtonAndIcon();
	}

	/// <summary>
	/// Activates one icon per reward type. A type with no case enables only the claim button and
	/// leaves the amount text unchanged.
	/// </summary>
	void SetButtonAndIcon()
	{
		switch (m_rewardType)
		{
			case PlayerLevelModel.LevelUpRewardType.Spins:
				SpinIcon.gameObject.SetActive(true);
				AmountText.text = string.Empty + m_rewardValue;
				break;

			case PlayerLevelModel.LevelUpRewardType.Cash:
				CashIcon.gameObject.SetActive(true);
				AmountText.text = Format.MoneyWithDollarSign(m_cashRewardValue);
				break;

			case PlayerLevelModel.LevelUpRewardType.HardCurrency:
				HardCurrencyIcon.gameObject.SetActive(true);
				AmountText.text = string.Empty + m_rewardValue;
				break;

			case PlayerLevelModel.LevelUpRewardType.Customers:
				CustomersIcon.gameObject.SetActive(true);
				AmountText.text = Format.Customers(m_rewardValue);
				break;

			case PlayerLevelModel.LevelUpRewardType.InnovationToken:
				InnovationIcon.gameObject.SetActive(true);
				AmountText.text = string.Empty + m_rewardValue;
				break;
			
			case PlayerLevelModel.LevelUpRewardType.SpinnerChanceSector:
				SpinnerChanceSector.gameObject.SetActive(true);
				AmountText.text = "Chance Sector Enabled!";
				break;

			case PlayerLevelModel.LevelUpRewardType.SpinnerJackpot:
				SpinnerJackpot.gameObject.SetActive(true);
				AmountText.text = "Jackpot Enabled!";
				break;

			case PlayerLevelModel.LevelUpRewardType.MarketExpansion:
				MarketExpansion.gameObject.SetActive(true);
				AmountText.text = "Market Expansion!";
				break;

			case PlayerLevelModel.LevelUpRewardType.SpinnerStealSector:
				SpinnerStealSector.gameObject.SetActive(true);
				AmountText.text = "Steal Sector!";
				break;
		}
		ClaimButton.SetActive(true);
	}

	public bool IsAnimating()
	{
		return m_animationRunning;
	}

	/// <summary>
	/// A tap during any running envelope animation only completes those animations; claiming needs
	/// another tap.
	/// </summary>
	public void Claim()
	{
		if (m_parent.IsAnimationRunning()) {
			m_parent.CompleteAnimation();
			return;
		}

		// Slots 0 to 2 all play the same monkey animation, named from the parent's count before
		// this claim is counted.
		switch (m_parent.ClaimButtons.IndexOf(this))
		{
			case 0:
				m_parent.MonkeyAnimation.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, m_parent.GetMonkeyanimationName(), false);
				break;
			case 1:
				m_parent.MonkeyAnimation.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, m_parent.GetMonkeyanimationName(), false);
				break;
			case 2:
				m_parent.MonkeyAnimation.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, m_parent.GetMonkeyanimationName(), false);
				break;
		}

		// Top-bar refreshes run only while GameProgress exists; innovation tokens and the special
		// reward types refresh nothing here.
		if (GameProgress.Instance != null)
		{
			switch (m_rewardType)
			{
				case PlayerLevelModel.LevelUpRewardType.Cash:
					TopBar.Instance.RefreshCash();
					break;
				case PlayerLevelModel.LevelUpRewardType.HardCurrency:
					TopBar.Instance.RefreshHardCurrency();
					break;
				case PlayerLevelModel.LevelUpRewardType.Customers:
					TopBar.Instance.RefreshCustomers();
					break;
				case PlayerLevelModel.LevelUpRewardType.InnovationToken:
					break;
				case PlayerLevelModel.LevelUpRewardType.Spins:
					GameProgress.OnSpinsUpdate.Invoke();
					break;
			}
		}

		// The envelope moves to EnvelopeTarget and grows by half over 0.5 seconds, then its
		// opening animation starts. Separately, the paper waits one second and slides to
		// PaperTarget in 0.5 seconds, so the claim ends after 1.5 seconds.
		Vector2 targetPos = m_parent.EnvelopeTarget.anchoredPosition;
		OpeningAnimation.AnimationState.SetAnimation(0, "envelope closed", false);
		OpeningAnimation.Skeleton.SetToSetupPose();
		m_animationRunning = true;
		var rectTransform = GetComponent<RectTransform>();
		m_movementSequence = DOTween.Sequence();
		m_movementSequence.Insert(0, rectTransform.DOAnchorPos(targetPos, 0.5f).SetEase(Ease.InOutSine));
		m_movementSequence.Insert(0, rectTransform.DOBlendableScaleBy(new Vector3(0.5f, 0.5f, 0f), 0.5f));
		m_movementSequence.AppendCallback(() => StartOpeningAnimation());

		m_paperSequence = DOTween.Sequence();
		m_paperSequence.AppendInterval(1f);
		m_paperSequence.Append(Paper.DOAnchorPos(PaperTarget.anchoredPosition, 0.5f).SetEase(Ease.InOutSine));
		m_paperSequence.OnComplete(() => CompleteAnimation());

		Audio.Instance.Event("ui/general/ui_open_envelope");
		ClaimButton.gameObject.SetActive(false);
		FrontAndPaperContainer.SetActive(true);
		// Reported last, so the parent hides the previously opened envelope and decrements its
		// count only after this one has started animating.
		m_parent.ClaimReward(this.gameObject);
	}

	void StartOpeningAnimation()
	{
		OpeningAnimation.AnimationState.SetAnimation(0, "animation", false);
	}

	/// <summary>
	/// Skips the jump when the skeleton has no animation state.
	/// </summary>
	public void StartIdleAnimation()
	{
		if (OpeningAnimation.AnimationState != null)
		{
			OpeningAnimation.AnimationState.SetAnimation(0, "envelope jump", false);
		}
	}

	/// <summary>
	/// Jumps both sequences to their end and clears the running flag. The parent can then show the
	/// close button if no rewards remain.
	/// </summary>
	public void CompleteAnimation()
	{
		m_movementSequence.Complete();
		m_paperSequence.Complete();

		m_animationRunning = false;

		m_parent.CheckIfAllHaveBeenClaimed();
	}
}
