/*
 * Base class for market UI pieces. It finds the MarketInfoManager and MarketView on its own object
 * or a parent, exposes the area's Data and Market, and forwards progress events to virtual hooks.
 * Market purchase events reach SetMarketColor only for this area's data, and business purchases or
 * upgrades reach OnBusinessUpdate only for businesses in this market. Hooks first run once game
 * progress finishes initializing, in the order OnStart, SetMarketColor, OnBusinessUpdate when Data
 * exists, then OnEconomyUpdate.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;
public class MarketUIComponent : MonoBehaviour
{
	private MarketInfoManager m_manager;

	private MarketView m_marketView;

	private bool m_startedOnce;

	public MarketInfoManager Manager
	{
		get
		{
			if (m_manager == null)
			{
				m_manager = GetComponent<MarketInfoManager>();
				if (m_manager == null)
				{
					m_manager = GetComponentInParent<MarketInfoManager>();
				}
			}
			return m_manager;
		}
	}

	public MarketView View
	{
		get
		{
			if (m_marketView == null)
			{
				m_marketView = GetComponent<MarketView>();
				if (m_marketView == null)
				{
					m_marketView = GetComponentInParent<MarketView>();
				}
			}
			return m_marketView;
		}
	}

	protected AreaData Data => Manager.Data;

	protected Area Market => Manager.Market;

	protected virtual void SetMarketColor()
	{
	}

	protected virtual void OnEconomyUpdate()
	{
	}

	protected virtual void OnBusinessUpdate()
	{
	}

	private void OnMarketUpdateWrapper(AreaData area)
	{
		if (area == Data)
		{
			SetMarketColor();
		}
	}

	private void OnBusinessUpdateWrapper(BusinessData business)
	{
		if (business.MarketCode == Market.Code)
		{
			OnBusinessUpdate();
		}
	}

	private void OnEnable()
	{
		GameProgress.OnEconomyUpdate += OnEconomyUpdate;
		GameProgress.OnPurchaseMarket += OnMarketUpdateWrapper;
		GameProgress.OnPurchaseBusiness += OnBusinessUpdateWrapper;
		GameProgress.OnUpgradeBusiness += OnBusinessUpdateWrapper;
		// Skipped on the first enable, which comes before Start. Every later re-enable replays the
		// same hook order immediately, without waiting for initialization.
		if (m_startedOnce)
		{
			OnStart();
			SetMarketColor();
			if (Data != null)
			{
				OnBusinessUpdate();
			}
			OnEconomyUpdate();
		}
	}

	protected virtual void OnParentDisable()
	{
	}

	private void OnDisable()
	{
		GameProgress.OnEconomyUpdate -= OnEconomyUpdate;
		GameProgress.OnPurchaseMarket -= OnMarketUpdateWrapper;
		GameProgress.OnPurchaseBusiness -= OnBusinessUpdateWrapper;
		GameProgress.OnUpgradeBusiness -= OnBusinessUpdateWrapper;
		OnParentDisable();
	}

	private void Start()
	{
		SingletonPersistentBehaviour<GameProgress>.Instance.AddInitializationCompleteListener(delegate
		{
			OnStart();
			SetMarketColor();
			if (Data != null)
			{
				OnBusinessUpdate();
			}
			OnEconomyUpdate();
		});
		m_startedOnce = true;
	}

	protected virtual void OnStart()
	{
	}
}
