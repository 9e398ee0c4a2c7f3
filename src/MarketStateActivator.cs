using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Each ticked flag whose condition holds adds one. HideOnLevelUpsAvailable subtracts one. Children
/// and image show only when the total is positive. Example: Owned and HideOnLevelUpsAvailable with
/// level-ups pending gives 1 - 1 = 0, so hidden.
/// </summary>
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

	/// <summary>
	/// Data null means the market is not owned. Connection None means it is too far to buy.
	/// </summary>
	protected override void OnEconomyUpdate()
	{
		int num = 0;
		if (Owned && Data != null)
		{
			num++;
		}
		if (NotOwnedCanPurchase && Data == null && Economy.Model.CanPurchase(Market) && Economy.Model.GetConnectionToArea(Market.Code) != ConnectionType.None)
		{
			num++;
		}
		if (NotOwnedCannotPurchase && Data == null && !Economy.Model.CanPurchase(Market) && Economy.Model.GetConnectionToArea(Market.Code) != ConnectionType.None)
		{
			num++;
		}
		if (NotOwnedTooFarToPurchase && Data == null && Economy.Model.GetConnectionToArea(Market.Code) == ConnectionType.None)
		{
			num++;
		}
		if (UpgradesAvailable && Data != null && Economy.Model.CountAvailableUpgrades(Market) > 0)
		{
			num++;
		}
		if (NoUpgradesAvailable && (Data == null || Economy.Model.CountAvailableUpgrades(Market) == 0))
		{
			num++;
		}
		if (NoLevelUpsOrUpgradesAvailable && (Data == null || Economy.Model.CountAvailableUpgradesOrLevelUps(Market) == 0))
		{
			num++;
		}
		if (LevelUpsAvailable && Data != null && Economy.Model.CountAvailableLevelUps(Market) > 0)
		{
			num++;
		}
		if (NoLevelUpsAvailable && (Data == null || Economy.Model.CountAvailableLevelUps(Market) == 0))
		{
			num++;
		}
		if (HideOnLevelUpsAvailable && Data != null && Economy.Model.CountAvailableLevelUps(Market) > 0)
		{
			num--;
		}
		if (MaxedOut && Data != null && Economy.Model.IsAtMaxLevel(Data))
		{
			num++;
		}
		if (NotMaxedOut && (Data == null || !Economy.Model.IsAtMaxLevel(Data)))
		{
			num++;
		}
		if (num <= 0)
		{
			HideAll();
		}
		if (num > 0)
		{
			ShowAll();
		}
	}
}
