/*
 * Button that plays a select sound and asks the enclosing MarketView to open the detail panel for
 * Manager.BusinessIndex.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BusinessDetailsButton : BusinessUIComponent
{
    public void OnClick()
    {
        Audio.Instance.Event("ui/general/ui_select");
        
        var marketView = GetComponentInParent<MarketView>();
        marketView.ShowBusinessDetailPanel(Manager.BusinessIndex);
    }

    protected override void OnStart()
    {
        // Clearing the listeners first keeps OnClick registered only once.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(OnClick);
    }
}
