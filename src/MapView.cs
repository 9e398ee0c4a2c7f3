/*
 * Switches the map screen between a region view and a market info panel, and rebuilds the region
 * content each time it is enabled.
 */
using DG.Tweening;
using UnityEngine;
using Facebook.Unity;

public class MapView : MonoBehaviour
{
	public MarketInfoManager MarketViewPanel;
	public RegionView RegionView;
	public GameObject RegionPlaceholder;

	private void Awake ()
	{
		RegionView.gameObject.SetActive(true);
		MarketViewPanel.gameObject.SetActive(false);
	}
	
	private void OnEnable ()
	{
		// Old children are destroyed before the first region prefab is instantiated, so repeated
		// enables leave a single region under the placeholder.
		TransformCategory.DestroyChildren(RegionPlaceholder.transform);
		GameObject region = Instantiate(SingletonPersistentBehaviour<CommonPrefabs>.Instance.Regions[0]);
		region.transform.SetParent(RegionPlaceholder.transform, false);
	}

	public void OnDisable()
	{
	}

	public void CloseMarketOverlay ()
	{
		// The map ambience plays only when the panel was actually open.
		if (MarketViewPanel.gameObject.activeSelf) {
			MarketViewPanel.gameObject.SetActive(false);
			Audio.Instance.Event("ambiences/amb_map");
		}
		RegionView.gameObject.SetActive(true);
	}

	public void ShowMarket (int code)
	{
		RegionView.gameObject.SetActive(false);
		MarketViewPanel.MarketCode = code;
		MarketViewPanel.gameObject.SetActive(true);
	}
}
