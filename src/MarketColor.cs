/*
 * Picks a color for a market's Image on each economy update from the shared palette: owned,
 * affordable, connected but unaffordable, or locked. For owned markets inside a RegionView it also
 * scans the businesses to flag available upgrades.
 */
using SYRIVO.GameShared;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MarketColor : MarketUIComponent
{
	private RegionView m_regionView;
	
	protected override void OnEconomyUpdate ()
	{
		Color color = SingletonPersistentBehaviour<CommonPrefabs>.Instance.Colors.RegionWithNoUpgrades;
		if (Data != null) {
			// Owns this region
			if (m_regionView != null) {
				// an extra check to color if this region is being looked at on the map itself
				foreach(Business b in Market.Businesses) {
					// A business whose next level is a major upgrade wins at once; an ordinary
					// upgrade sets the upgrade color but keeps scanning for a major one, and an
					// unowned business that can be bought ends the scan with the upgrade color.
					BusinessData data = Economy.Model.GetBusinessData(b.Key);
					if (data != null) {
						if (Economy.Model.CanUpgrade(data)) {
							if (Economy.Model.BusinessLevels.IsMajorUpgrade(data.Level + 1)) {
								color = SingletonPersistentBehaviour<CommonPrefabs>.Instance.Colors.RegionWithLevelUp;
								break;
							} else {
								color = SingletonPersistentBehaviour<CommonPrefabs>.Instance.Colors.RegionWithUpgrade;
								continue;
							}
						}
					} else if (Economy.Model.CanPurchase(Market, b)) {
						color = SingletonPersistentBehaviour<CommonPrefabs>.Instance.Colors.RegionWithUpgrade;
						break;
					}
				}
			} else {
				// An owned market outside a RegionView is shown in red.
				color = Color.red;
			}
		} else if (Economy.Model.CanPurchase(Market)) {
			color = SingletonPersistentBehaviour<CommonPrefabs>.Instance.Colors.RegionCanAfford;
		} else if (Economy.Model.GetConnectionToArea(Market.Code) != ConnectionType.None) {
			color = SingletonPersistentBehaviour<CommonPrefabs>.Instance.Colors.RegionCannotAfford;
		} else {			
			color = SingletonPersistentBehaviour<CommonPrefabs>.Instance.Colors.RegionLocked;
		}
		GetComponent<Image>().color = color;
	}

	protected override void OnStart ()
	{
		// The RegionView lookup happens once here, before the first color pass.
		m_regionView = GetComponentInParent<RegionView>();
		OnEconomyUpdate();
	}
}
