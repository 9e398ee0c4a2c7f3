/*
 * Shows or hides this object's children and its Image by checking each enabled inspector flag
 * against the market's state: ownership, purchasability, connection, available upgrades or
 * level-ups, and max level. Each matching flag adds one and HideOnLevelUpsAvailable subtracts one.
 * The object shows when the total is positive, so it can be suppressed while level-ups exist. It
 * recomputes on economy updates and on market purchases.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;
public class MarketStateActivator : MarketUIComponent
{
	public bool Owned;

	public bool NotOwnedCanPurchase;

	public bool NotOwnedCannotPurchase;

	public bool NotOwnedTooFarToPurchase;

	public bool UpgradesAvailable;

	public bool NoUpgradesAvailable;

	public bool LevelUpsAvailable;

	public bool NoLevelUpsAvailable;

	public bool NoLevelUpsOrUpgradesAvailable;

	public bool MaxedOut;

	public bool NotMaxedOut;

	public bool HideOnLevelUpsAvailable;

	private Image m_image;

	private void Awake()
	{
		m_image = GetComponent<Image>();
	}

	private void HideAll()
	{
		foreach (Transform item in base.transform)
		{
			item.gameObject.SetActive(false);
		}
		if (m_image != null)
		{
			m_image.enabled = false;
		}
	}

	private void ShowAll()
	{
		foreach (Transform item in base.transform)
		{
			item.gameObject.SetActive(true);
		}
		if (m_image != null)
		{
			m_image.enabled = true;
		}
	}

	protected override void SetMarketColor()
	{
		OnEconomyUpdate();
	}

	protected override void OnEconomyUpdate()
	{
		int total = 0;
		if (Owned && Data != null)
		{
			total++;
		}
		// A null Data counts as not owned here. The three not-owned flags split on whether a
		// connection to the area exists and whether CanPurchase holds.
		if (NotOwnedCanPurchase && Data == null && Economy.Model.CanPurchase(Market) && Economy.Model.GetConnectionToArea(Market.Code) != ConnectionType.None)
		{
			total++;
		}
		if (NotOwnedCannotPurchase && Data == null && !Economy.Model.CanPurchase(Market) && Economy.Model.GetConnectionToArea(Market.Code) != ConnectionType.None)
		{
			total++;
		}
		if (NotOwnedTooFarToPurchase && Data == null && Economy.Model.GetConnectionToArea(Market.Code) == ConnectionType.None)
		{
			total++;
		}
		if (UpgradesAvailable && Data != null && Economy.Model.CountAvailableUpgrades(Market) > 0)
		{
			total++;
		}
		if (NoUpgradesAvailable && (Data == null || Economy.Model.CountAvailableUpgrades(Market) == 0))
		{
			total++;
		}
		if (NoLevelUpsOrUpgradesAvailable && (Data == null || Economy.Model.CountAvailableUpgradesOrLevelUps(Market) == 0))
		{
			total++;
		}
		if (LevelUpsAvailable && Data != null && Economy.Model.CountAvailableLevelUps(Market) > 0)
		{
			total++;
		}
		if (NoLevelUpsAvailable && (Data == null || Economy.Model.CountAvailableLevelUps(Market) == 0))
		{
			total++;
		}
		// Example: with LevelUpsAvailable and HideOnLevelUpsAvailable both set and a level-up
		// available, the total is 1 - 1 = 0, so everything hides.
		if (HideOnLevelUpsAvailable && Data != null && Economy.Model.CountAvailableLevelUps(Market) > 0)
		{
			total--;
		}
		if (MaxedOut && Data != null && Economy.Model.IsAtMaxLevel(Data))
		{
			total++;
		}
		if (NotMaxedOut && (Data == null || !Economy.Model.IsAtMaxLevel(Data)))
		{
			total++;
		}
		// Zero or a negative total, which only HideOnLevelUpsAvailable can produce, hides
		// everything.
		if (total <= 0)
		{
			HideAll();
		}
		if (total > 0)
		{
			ShowAll();
		}
	}
}
