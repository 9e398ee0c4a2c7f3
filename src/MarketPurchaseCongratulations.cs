/*
 * Popup shown after buying a market. SetMarket fills in the image and name and plays the purchase
 * music and sound, and Close plays the select sound and destroys the popup object.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;
public class MarketPurchaseCongratulations : MonoBehaviour
{
	public Image MarketImage;

	public Text MarketName;

	public void SetMarket(string name, Sprite sprite)
	{
		MarketImage.sprite = sprite;
		MarketName.text = name;
		SingletonBehaviour<Audio>.Instance.Event("music/mus_purchasemarket");
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_purchasemarket");
	}

	public void Close()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		Object.Destroy(base.gameObject);
	}
}
