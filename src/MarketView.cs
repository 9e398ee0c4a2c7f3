/*
 * Switches a market screen between a business list and a business detail panel by sliding them
 * vertically with DOTween. Showing the list on start also offers to buy the market if the player
 * does not own it. Showing and hiding the detail panel share a lock time, so a switch is ignored
 * while the previous 0.3 s slide is still running.
 */
using SYRIVO.GameShared;
using DG.Tweening;
using UnityEngine;

public class MarketView : MarketUIComponent
{
    public RectTransform BusinessList;
    public RectTransform DetailPanel;

    private float panelSwitchLockTime;
    private float PANEL_SWITCH_TIME = 0.3f;

    public void ShowBusinessDetailPanel(int business)
    {
        // A request that arrives before the lock time passes is dropped, not queued.
        if (panelSwitchLockTime > Time.timeSinceLevelLoad)
        {
            return;
        }

        panelSwitchLockTime = Time.timeSinceLevelLoad + PANEL_SWITCH_TIME;
        // The panel's business is set before it becomes visible, using a key built from this
        // market's code and the business index.
        DetailPanel.GetComponent<BusinessInfoManager>().SetBusiness(Key.Create(Market.Code, business));

        DetailPanel.gameObject.SetActive(true);
        DetailPanel.DOAnchorPos(new Vector2(0, 0), PANEL_SWITCH_TIME).SetEase(Ease.OutQuint);
        BusinessList.DOAnchorPos(new Vector2(0, -BusinessList.rect.height), PANEL_SWITCH_TIME).SetEase(Ease.OutQuint);
    }

    public void HideBusinessDetailPanel()
    {
        if (panelSwitchLockTime > Time.timeSinceLevelLoad)
        {
            return;
        }

        panelSwitchLockTime = Time.timeSinceLevelLoad + PANEL_SWITCH_TIME;

        SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_back");

        // The panel is deactivated only after its slide-out completes, so it stays visible while
        // moving.
        DetailPanel.DOAnchorPos(new Vector2(0, -DetailPanel.rect.height), PANEL_SWITCH_TIME).SetEase(Ease.InQuint).OnComplete(() => 
            {
                DetailPanel.gameObject.SetActive(false);
            });

        BusinessList.DOAnchorPos(new Vector2(0, 0), PANEL_SWITCH_TIME).SetEase(Ease.OutQuint);
    }

    public void HideBusinessList()
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_back");
        SingletonBehaviour<TaskOverlay>.Instance.HideOkButton();

        // Slides the list off the bottom in 0.1 s; this path sets no lock time.
        BusinessList.DOAnchorPos(new Vector2(0, -BusinessList.rect.height), 0.1f).SetEase(Ease.OutQuint).OnComplete(() =>
        {
        });
    }

    public void ShowBusinessList()
    {
        // Both panels are first snapped below view, so the list always slides in from the bottom
        // and the detail panel starts hidden.
        DetailPanel.anchoredPosition3D = new Vector3(0, -DetailPanel.rect.height, 0);
        DetailPanel.gameObject.SetActive(false);

        BusinessList.anchoredPosition3D = new Vector3(0, -BusinessList.rect.height, 0);


        BusinessList.DOAnchorPos(new Vector2(0, 0), 0.2f).SetEase(Ease.OutQuint).OnComplete(() =>
        {
            // The expansion prompt runs after the slide-in completes and only for a market the
            // player does not own; if the market cannot be bought yet, a dialog text is shown
            // instead.
            if (!Economy.Model.OwnsArea(Market.Code))
            {
                if (Economy.Model.CanPurchase(Market))
                {
                	SingletonBehaviour<TaskOverlay>.Instance.ShowOkButton("Expand to this market?", "Yes", () =>
	                {
	                    Economy.Model.PurchaseMarket(Market.Code);
	                    SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_purchasemarket");
					    
		                SingletonBehaviour<WorldMap>.Instance.UnlockNewMarket(Market.Code);
	                });
                }
                else
                {
                    SingletonBehaviour<TaskOverlay>.Instance.SetDialogText("Next market expansion available after level up");
                }
            }
        });
    }

    protected override void OnParentDisable()
    {
        // Guarded because the overlay instance can be null here.
        if (SingletonBehaviour<TaskOverlay>.Instance != null)
        {
            SingletonBehaviour<TaskOverlay>.Instance.HideOkButton();
        }
    }

	protected override void OnStart()
	{
		ShowBusinessList();
	}
}
