/*
 * Holds a map area's market code and lazily resolves the matching Area and the player's AreaData
 * from the economy model the first time Data or Market is read. Setting a new code or any market
 * purchase clears the cache. Once game progress finishes initializing, a nonzero code is resolved
 * eagerly. At Start it also instantiates the market button and lock prefabs under named
 * placeholder children.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;
public class MarketInfoManager : MonoBehaviour
{
	public int MarketCode;

	private bool m_initialized;

	private AreaData m_data;

	private Area m_area;

	public AreaData Data
	{
		get
		{
			Setup();
			return m_data;
		}
		private set
		{
			m_data = value;
		}
	}

	public Area Market
	{
		get
		{
			Setup();
			return m_area;
		}
		private set
		{
			m_area = value;
		}
	}

	private void Setup()
	{
		if (!m_initialized)
		{
			m_initialized = true;
			Market = Economy.Model.GetAreaWithCode(MarketCode);
			Data = Economy.Model.Player.GetAreaData(MarketCode);
		}
	}

	private void OnPurchaseMarket(AreaData data)
	{
		// Runs for a purchase of any market, so Data and Market are fetched again even when
		// another area was bought.
		m_initialized = false;
		Setup();
	}

	private void PlaceholderContent(string placeholderName, GameObject prefab, bool reverse)
	{
		Transform placeholder = base.transform.FindChild(placeholderName);
		if (placeholder != null)
		{
			GameObject instance = Object.Instantiate(prefab);
			instance.transform.SetParent(placeholder, false);
			// Reverse swaps the nesting. The new instance moves up to this object, keeping its
			// world position, and the placeholder becomes its child.
			if (reverse)
			{
				instance.transform.SetParent(base.transform, true);
				placeholder.transform.SetParent(instance.transform, true);
			}
		}
	}

	private void Start()
	{
		PlaceholderContent("ButtonPlaceholder", SingletonPersistentBehaviour<CommonPrefabs>.Instance.MarketButton, true);
		PlaceholderContent("LockPlaceholder", SingletonPersistentBehaviour<CommonPrefabs>.Instance.MarketLock, false);
	}

	private void OnEnable()
	{
		SetupMarketCode(MarketCode);
		GameProgress.OnPurchaseMarket += OnPurchaseMarket;
	}

	public void SetupMarketCode(int code)
	{
		MarketCode = code;
		m_initialized = false;
		SingletonPersistentBehaviour<GameProgress>.Instance.AddInitializationCompleteListener(delegate
		{
			if (MarketCode != 0)
			{
				Setup();
			}
		});
	}

	private void OnDisable()
	{
		GameProgress.OnPurchaseMarket -= OnPurchaseMarket;
	}
}
