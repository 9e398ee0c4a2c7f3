/*
 * Runs the level-up popup. Start flashes the screen and locks top-bar refresh and task completion.
 * Text and a star then scale in on a green screen, which CloseGreenScreen swaps for the office.
 * Initialize fills up to three envelope buttons from a reward row. Each LevelUpClaimButton reports
 * back through ClaimReward, which counts down m_activeButtons. Once none remain,
 * CheckIfAllHaveBeenClaimed replaces the claim-next button with the close button, and ClosePopup
 * releases the locks and destroys the popup.
 */
using System;
using System.Collections.Generic;
using SYRIVO.GameShared;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelUp : MonoBehaviour
{
	public List<LevelUpClaimButton> ClaimButtons;
	public TMPro.TextMeshProUGUI LevelText;
	public Button CloseButton;
	public Button ClaimNextButton;
	public RectTransform CustomerDropTarget;
	public RectTransform CashDropTarget;
	public RectTransform HardCurrencyTarget;
	public RectTransform SpinsTarget;
	public RectTransform InnovationTokensTarget;
	public RectTransform EnvelopeTarget;
	public GameObject Camera;
	public Image Flash;
	public Image Flash2;
	public GameObject Office;
	public GameObject GreenScreen;
	public TMPro.TextMeshProUGUI TargetReachedText;
	public TMPro.TextMeshProUGUI PromotionText;
	public GameObject Star;
	public GameObject MonkeyAnimation;

	/// <summary>
	/// Rewards still unclaimed; this count also picks the monkey animation name.
	/// </summary>
	private int m_activeButtons;
	/// <summary>
	/// Input handlers return early while this is positive: three seconds after the popup opens, and
	/// half a second after the green screen closes.
	/// </summary>
	private float m_noInputTime = 3f;
	/// <summary>
	/// The most recently claimed envelope stays visible until the next claim hides it, and it is
	/// skipped by idle jumps and by ClaimNext.
	/// </summary>
	private GameObject m_lastActivated;
	public float IdleAnimationDelay;
	public float IdleAnimationRandomRange;
	private float m_idleAnimationTimer;
	private bool m_greenClosed;

	public void Initialize(PlayerLevelConfigurationRow levelUpData, RewardConfigurationRow reward)
	{
		LevelText.text = string.Empty + levelUpData.Level;

		// The earn rate shown is RevenueRequired times 100, the same scaling applied to the cash
		// reward below.
		TargetReachedText.text = Localization.Get("Global earn rate of $1 $/h reached.",
			Format.Money(new BigInt(100).Mult(levelUpData.RevenueRequired)));

		Audio.Instance.Event("ui/general/ui_levelup_transition");

		// Rewards fill buttons in fixed order: spins, cash, revenue minutes, hard currency,
		// customers, innovation tokens, market tokens, then specials. Any beyond the third are
		// dropped, so a row with cash, customers, innovation and market tokens shows only the
		// first three.
		int activeButtons = 0;
		const int maxRewards = 3;
		if (reward.Spins > 0 && activeButtons < maxRewards)
		{
			ClaimButtons[activeButtons].gameObject.SetActive(true);
			ClaimButtons[activeButtons].SetRewards(PlayerLevelModel.LevelUpRewardType.Spins, reward.Spins);
			activeButtons++;
		}

		if (reward.Cash > 0 && activeButtons < maxRewards)
		{
			ClaimButtons[activeButtons].gameObject.SetActive(true);
			ClaimButtons[activeButtons].SetCashReward(new BigInt(reward.Cash * 100));
			activeButtons++;
		}

		if (reward.RevenueMinutes > 0 && activeButtons < maxRewards)
		{
			ClaimButtons[activeButtons].gameObject.SetActive(true);
			// The revenue reward is the player's current Earnings times RevenueMinutes, taken when
			// Initialize runs.
			BigInt rewardMoney = new BigInt(Economy.Model.Player.Earnings);
			rewardMoney.Mult(reward.RevenueMinutes);
			ClaimButtons[activeButtons].SetCashReward(rewardMoney);
			activeButtons++;
		}

		if (reward.HardCurrency > 0 && activeButtons < maxRewards)
		{
			ClaimButtons[activeButtons].gameObject.SetActive(true);
			ClaimButtons[activeButtons].SetRewards(PlayerLevelModel.LevelUpRewardType.HardCurrency, reward.HardCurrency);
			activeButtons++;
		}

		if (reward.Customers > 0 && activeButtons < maxRewards)
		{
			ClaimButtons[activeButtons].gameObject.SetActive(true);
			ClaimButtons[activeButtons].SetRewards(PlayerLevelModel.LevelUpRewardType.Customers, reward.Customers);
			activeButtons++;
		}

		if (reward.InnovationTokens > 0 && activeButtons < maxRewards)
		{
			ClaimButtons[activeButtons].gameObject.SetActive(true);
			ClaimButtons[activeButtons].SetRewards(PlayerLevelModel.LevelUpRewardType.InnovationToken, reward.InnovationTokens);
			activeButtons++;
		}
		
		if (reward.MarketTokens > 0 && activeButtons < maxRewards)
		{
			ClaimButtons[activeButtons].gameObject.SetActive(true);
			ClaimButtons[activeButtons].SetRewards(PlayerLevelModel.LevelUpRewardType.MarketExpansion, reward.MarketTokens);
			activeButtons++;
		}

		// Special entries are parsed case-insensitively as LevelUpRewardType names; an entry that
		// throws is skipped and not counted.
		if (!string.IsNullOrEmpty(reward.Special))
		{
			var specialList = reward.GetSpecialList();
			foreach (var newReward in specialList)
			{
				if (activeButtons < maxRewards)
				{
					try {
						var rewardType = (PlayerLevelModel.LevelUpRewardType)Enum.Parse(typeof(PlayerLevelModel.LevelUpRewardType), newReward, true);
						ClaimButtons[activeButtons].gameObject.SetActive(true);
						ClaimButtons[activeButtons].SetRewards(rewardType, reward.InnovationTokens);
						activeButtons++;
					} catch (Exception) {
					}
				}
			}
		}

		m_activeButtons = activeButtons;

		List<Vector3> positions = new List<Vector3>();

		for (int i = 0; i < activeButtons; i++)
		{
			positions.Add(ClaimButtons[i].transform.position);
		}

		positions.Shuffle();

		for (int i = 0; i < activeButtons; i++)
		{
			ClaimButtons[i].transform.position = positions[i];
		}

		// With no rewards at all, this shows the close button at once.
		CheckIfAllHaveBeenClaimed();
	}

	/// <summary>
	/// A button calls this before ClaimReward decrements the count. With three rewards the claims
	/// play envelope 1, 2 and 3 in turn; with two, envelope 2 and 3.
	/// </summary>
	public string GetMonkeyanimationName() {
		return "envelope " + (4 - m_activeButtons);
	}

	public void CheckIfAllHaveBeenClaimed()
	{
		if (m_activeButtons <= 0)
		{
			ClaimNextButton.gameObject.SetActive(false);
			CloseButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the previously claimed envelope so at most one opened envelope stays on screen. The
	/// close button appears only later, when the button's animation completes and calls
	/// CheckIfAllHaveBeenClaimed.
	/// </summary>
	public void ClaimReward(GameObject envelope)
	{
		if (m_lastActivated != null)
		{
			m_lastActivated.SetActive(false);
		}
		m_lastActivated = envelope;
		m_activeButtons--;
	}

	public void CompleteAnimation()
	{
		for(int i = 0; i < ClaimButtons.Count; i++)
		{
			if (ClaimButtons[i].gameObject.activeSelf && ClaimButtons[i].IsAnimating()) {
				ClaimButtons[i].CompleteAnimation();
			}
		}
	}

	public bool IsAnimationRunning()
	{
		for(int i = 0; i < ClaimButtons.Count; i++)
		{
			if (ClaimButtons[i].gameObject.activeSelf && ClaimButtons[i].IsAnimating()) {
				return true;
			}
		}

		return false;
	}

	private void Update()
	{
		m_idleAnimationTimer -= Time.deltaTime;
		if (m_idleAnimationTimer <= 0)
		{
			// Adding rather than assigning keeps the overshoot, so jumps stay spaced by the delay
			// plus a random extra.
			m_idleAnimationTimer += (IdleAnimationDelay + UnityEngine.Random.Range(0f, IdleAnimationRandomRange));
			List<LevelUpClaimButton> activeButtons = new List<LevelUpClaimButton>();
			foreach (var button in ClaimButtons)
			{
				if (button.gameObject.activeSelf && button.gameObject != m_lastActivated)
				{
					activeButtons.Add(button);
				}
			}

			if (activeButtons.Count > 0)
			{
				activeButtons[UnityEngine.Random.Range(0, activeButtons.Count)].StartIdleAnimation();
			}
		}

		if (m_noInputTime > 0)
		{
			m_noInputTime -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Claims the first active envelope other than the last one opened. Before any claim, or if no
	/// other active envelope is found, index stays 0.
	/// </summary>
	public void ClaimNext()
	{
		if (m_noInputTime > 0) return;

		int index = 0;
		if (m_lastActivated != null)
		{
			for(int i = 0; i < ClaimButtons.Count; i++)
			{
				if (ClaimButtons[i].gameObject.activeSelf && ClaimButtons[i].gameObject != m_lastActivated)
				{
					index = i;
					break;
				}
			}
		}

		ClaimButtons[index].Claim();
	}

	/// <summary>
	/// Clears the factory's reference, releases the locks taken in Start and recalculates the
	/// player level before destroying the popup.
	/// </summary>
	public void ClosePopup()
	{
		if (m_noInputTime > 0) return;

		Audio.Instance.Event("music/mus_map");
		Audio.Instance.Event("ui/general/ui_back");
		if (PopupFactory.Instance != null)
		{
			PopupFactory.Instance.LevelUpPopupInstance = null;
		}
		UIEventHandler.Instance.ReleaseTopBarRefresh();
		UIEventHandler.Instance.Release(UIEventHandler.LockType.TaskCompletion);
		Economy.Engine.PlayerLevel.CalculatePlayerLevel();
		Destroy(gameObject);
	}

	/// <summary>
	/// Fades Flash out, then scales in the target text, promotion text and star in turn, 0.5
	/// seconds each.
	/// </summary>
	private void ShowGreenScreen()
	{
		GreenScreen.SetActive(true);
		Flash.DOColor(new Color(1f, 1f, 1f, 0f), 0.75f).SetEase(Ease.InSine).OnComplete(() => {
			TargetReachedText.transform.DOScale(1, 0.5f).SetEase(Ease.InOutBack).OnComplete(() => {
				PromotionText.transform.DOScale(1, 0.5f).SetEase(Ease.InOutBack).OnComplete(() => {
					Star.transform.DOScale(1, 0.5f).SetEase(Ease.InOutBack);
				});
			});
		});
	}

	/// <summary>
	/// m_greenClosed makes repeated taps run the transition once. The office replaces the green
	/// screen while Flash2 is fully white, then Flash2 fades out.
	/// </summary>
	public void CloseGreenScreen()
	{
		if (m_greenClosed || m_noInputTime > 0) {
			return;
		}
		m_greenClosed = true;
		Audio.Instance.Event("ui/general/ui_levelup_monkey");
		Flash2.DOColor(Color.white, 1f).SetEase(Ease.InSine).OnComplete(() => {
			GreenScreen.SetActive(false);
			Office.SetActive(true);
			Flash2.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f).SetEase(Ease.InSine);
		});
		m_noInputTime = 0.5f;
	}

	/// <summary>
	/// Flash fades to white over two seconds before the green screen appears.
	/// </summary>
	void Start()
	{
		Audio.Instance.Event("music/mus_map_stop");
		Audio.Instance.Event("music/mus_levelup");
		UIEventHandler.Instance.LockTopBarRefresh();
		UIEventHandler.Instance.Lock(UIEventHandler.LockType.TaskCompletion);
		Flash.DOColor(Color.white, 2f).SetEase(Ease.InSine).OnComplete(() => {
			ShowGreenScreen();
		});
	}
}
