/*
 * Map token for one area that shows either purchase info or production and ranking, depending on a
 * cached state. RefreshEconomy derives the state from ownership, available upgrades or level-ups,
 * and CanPurchase. ShowElements rebuilds the visible children, the background sprite and the click
 * handler from that state. OnEnable looks up named children and subscribes to progress events, and
 * every handler reads m_area, which SetArea provides.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;
public class MarketToken : MonoBehaviour
{
	/// <summary>
	/// None is only the default before the first refresh. The first RefreshEconomy therefore always
	/// changes the state and triggers a redraw.
	/// </summary>
	private enum State
	{
		None,
		LockedNoMoney,
		LockedEnoughMoney,
		UnlockedNoUpgrades,
		UnlockedWithUpgrades
	}

	public Sprite ActiveBackground;

	public Sprite InactiveBackground;

	private GameObject m_production;

	private GameObject m_ranking;

	private GameObject m_purchaseCost;

	private GameObject m_lockOpen;

	private GameObject m_lockClosed;

	private GameObject m_badge;

	private Button m_button;

	private Image m_background;

	private Area m_area;

	private State m_state;

	private Sprite m_areaSprite;

	public void SetArea(Area area, Sprite sprite)
	{
		m_area = area;
		m_areaSprite = sprite;
		RefreshEconomy();
		ShowElements();
	}

	private void HideAll()
	{
		m_production.SetActive(false);
		m_ranking.SetActive(false);
		m_purchaseCost.SetActive(false);
		m_lockOpen.SetActive(false);
		m_lockClosed.SetActive(false);
	}

	private void SetText(GameObject container, string text)
	{
		container.transform.FindChild("Text").GetComponent<Text>().text = text;
	}

	private void RefreshRankingText()
	{
		// A ranking is written only while the ranking child is active. Otherwise the text shows
		// "..." just as it does when rankings are unavailable.
		if (m_ranking.activeSelf && SingletonBehaviour<PlayerRankings>.Instance.Available)
		{
			int playerRankingForArea = SingletonBehaviour<PlayerRankings>.Instance.GetPlayerRankingForArea(m_area.Code);
			AreaData areaData = GameProgress.Current.GetAreaData(m_area);
			// With no saved area data, the last ranking counts as 999, so any rank below 999 gets
			// a "+".
			int lastRanking = ((areaData != null) ? areaData.LastRanking : 999);
			// A higher number than last time marks a drop with "-". For example, if the last rank
			// was 5, now 7 gives "7-", now 3 gives "3+", and 5 again gives "5".
			string trend = ((playerRankingForArea > lastRanking) ? "-" : ((playerRankingForArea < lastRanking) ? "+" : string.Empty));
			SetText(m_ranking, playerRankingForArea + trend);
		}
		else
		{
			SetText(m_ranking, "...");
		}
	}

	private void UpdateRankingText()
	{
		m_ranking.SetActive(true);
		RefreshRankingText();
	}

	private void ShowElements()
	{
		HideAll();
		m_button.interactable = true;
		// Listeners are reset on each redraw so that OpenMarket stays attached exactly once.
		m_button.onClick.RemoveAllListeners();
		m_button.onClick.AddListener(OpenMarket);
		// Locked states show a lock and the purchase cost and hide the badge. The closed lock and
		// inactive background mean the player can't afford the market.
		if (m_state == State.LockedNoMoney || m_state == State.LockedEnoughMoney)
		{
			if (m_state == State.LockedNoMoney)
			{
				m_lockClosed.SetActive(true);
				m_background.sprite = InactiveBackground;
			}
			else
			{
				m_lockOpen.SetActive(true);
				m_background.sprite = ActiveBackground;
			}
			m_purchaseCost.SetActive(true);
			UpdateBadge(0);
		}
		if (m_state == State.UnlockedWithUpgrades || m_state == State.UnlockedNoUpgrades)
		{
			// Unlocked tokens use the active background only when something can be upgraded or
			// levelled up.
			m_background.sprite = ((m_state == State.UnlockedNoUpgrades) ? InactiveBackground : ActiveBackground);
			m_production.SetActive(true);
			AreaData areaData = GameProgress.Current.GetAreaData(m_area);
			// Earnings are recomputed and stored back into the area data on each redraw, then
			// shown per minute.
			areaData.Earnings = Economy.Model.EarningsPerMinute(m_area);
			SetText(m_production, Format.Money(areaData.Earnings) + "/min");
			UpdateRankingText();
		}
	}

	private void OpenMarket()
	{
		GetComponentInParent<MapView>().ShowMarket(m_area.Code);
	}

	public void OnEnable()
	{
		m_production = base.transform.FindChild("Production").gameObject;
		m_ranking = base.transform.FindChild("Ranking").gameObject;
		m_purchaseCost = base.transform.FindChild("PurchaseCost").gameObject;
		m_lockOpen = base.transform.FindChild("LockOpen").gameObject;
		m_lockClosed = base.transform.FindChild("LockClosed").gameObject;
		m_button = GetComponent<Button>();
		m_background = base.transform.FindChild("Background").GetComponent<Image>();
		m_badge = base.transform.FindChild("Badge").gameObject;
		GameProgress.OnLeaderboardUpdate += RefreshRankingText;
		GameProgress.OnPurchaseBusiness += RefreshBusiness;
		GameProgress.OnUpgradeBusiness += RefreshBusiness;
		GameProgress.OnPurchaseMarket += RefreshMarket;
		GameProgress.OnEconomyUpdate += RefreshEconomy;
	}

	public void OnDisable()
	{
		GameProgress.OnLeaderboardUpdate -= RefreshRankingText;
		GameProgress.OnPurchaseBusiness -= RefreshBusiness;
		GameProgress.OnUpgradeBusiness -= RefreshBusiness;
		GameProgress.OnPurchaseMarket -= RefreshMarket;
		GameProgress.OnEconomyUpdate -= RefreshEconomy;
	}

	private void RefreshEconomy()
	{
		State previousState = m_state;
		// Ownership is checked before purchasability. While owned, the badge is updated on every
		// refresh, even when the state doesn't change.
		if (GameProgress.Current.IsMarketOwned(m_area.Code))
		{
			int available = Economy.Model.CountAvailableUpgradesOrLevelUps(m_area);
			if (available > 0)
			{
				m_state = State.UnlockedWithUpgrades;
			}
			else
			{
				m_state = State.UnlockedNoUpgrades;
			}
			UpdateBadge(available);
		}
		else if (Economy.Model.CanPurchase(m_area))
		{
			m_state = State.LockedEnoughMoney;
		}
		else
		{
			m_state = State.LockedNoMoney;
		}
		// Redraws only on a state change, so economy ticks that keep the same state leave the
		// production text unchanged.
		if (m_state != previousState)
		{
			ShowElements();
		}
	}

	private void UpdateBadge(int count)
	{
		// Plays the notification sound when the badge appears, not on every refresh. Counts above 9
		// show as "9+".
		if (count > 0)
		{
			if (!m_badge.activeSelf)
			{
				SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_notification");
			}
			m_badge.SetActive(true);
			SetText(m_badge, (count > 9) ? "9+" : count.ToString());
		}
		else
		{
			m_badge.SetActive(false);
		}
	}

	private void RefreshMarket(AreaData area)
	{
		// Events for other areas are ignored. Matching ones force a redraw even if the state is
		// unchanged.
		if (area.Code == m_area.Code)
		{
			RefreshEconomy();
			ShowElements();
		}
	}

	private void RefreshBusiness(BusinessData business)
	{
		if (business.MarketCode == m_area.Code)
		{
			RefreshEconomy();
			ShowElements();
		}
	}
}
