using UnityEngine;

/// <summary>
/// Points the tutorial finger at a market token or at the map drop on the world map.
/// </summary>
public class WorldMapGuideFinger : SingletonBehaviour<WorldMapGuideFinger>
{
    public RectTransform FingerImage;

    public void ShowOnMarketToken(int marketCode)
    {
        ShowAt(SingletonBehaviour<WorldMap>.Instance.MarketTokens[marketCode].transform);
    }

    public void ShowOnMapDrop()
    {
        ShowAt(SingletonBehaviour<MapDropHandler>.Instance.Drop.transform);
    }

    public void HideFinger()
    {
        FingerImage.gameObject.SetActive(false);
    }

    private void ShowAt(Transform target)
    {
        FingerImage.gameObject.SetActive(true);
        FingerImage.position = target.position;
    }
}
