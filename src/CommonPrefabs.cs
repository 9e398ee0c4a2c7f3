using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefabs and colours shared by the map and market views.
/// </summary>
public class CommonPrefabs : SingletonPersistentBehaviour<CommonPrefabs>
{
    /// <summary>
    /// Region colours by the state of the market (MarketColor).
    /// </summary>
    [Serializable]
    public class RegionColors
    {
        public Color RegionWithNoUpgrades;
        public Color RegionWithLevelUp;
        public Color RegionWithUpgrade;
        public Color RegionCanAfford;
        public Color RegionCannotAfford;
        public Color RegionLocked;
    }

    public GameObject MapOpeningEffect;
    public GameObject MapPropEffect;
    public GameObject ProgressUpgradeEffect;
    public GameObject MarketButton;
    public GameObject MarketLock;
    public List<GameObject> Regions = new List<GameObject>();
    public RegionColors Colors = new RegionColors();
}
