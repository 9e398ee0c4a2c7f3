/*
 * Popup that offers to unlock a business with hard currency. Each frame it closes itself once cash
 * alone can buy the business; otherwise it shows the hard-currency price of the cash shortfall.
 */
using UnityEngine;
using TMPro;
using SYRIVO.GameShared;

public class UnlockBusiness : MonoBehaviour
{
    public TextMeshProUGUI PriceText;
    public Area Area;
    public Business Business;

    void Update()
    {
        // Purchased
        if (Economy.Model.CanPurchase(Area, Business))
        {
            GetComponent<ClosePopup>().Close();
            return;
        }

        // Update the button with the amount you have to pay to continue
        var cost = Economy.Model.PurchaseCashCost(Area, Business) - Economy.Model.Player.Cash;
        // Example: a price of 500 with 300 cash on hand leaves a shortfall of 200, which is then
        // converted to its hard-currency cost.
        PriceText.text = "" + Economy.Model.GetCompensateCashHardCurrencyCost(cost);
    }

    public void PurchaseWithHardCurrency()
    {
        if (Economy.Model.PurchaseBusinessWithHardCurrency(Area, Business))
        {
            Audio.Instance.Event("ui/general/ui_hardcurrency_usage");
            GetComponent<ClosePopup>().Close();
        }
        else
        {
            // A failed hard-currency purchase sends the player to the in-app purchase shop
            // instead.
            PopupFactory.Instance.ShowIapShop();
        }
    }
}
