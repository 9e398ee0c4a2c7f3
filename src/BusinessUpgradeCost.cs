/*
 * Shows the next cost of a business as text, recomputed on each business update: the purchase cost
 * while Data is null (the business is not owned), the upgrade cost once Data is set.
 */
using SYRIVO.GameShared;
using TMPro;

public class BusinessUpgradeCost : BusinessUIComponent
{
    TextMeshProUGUI m_costText = null;

    protected override void OnBusinessUpdate()
    {
        if (m_costText == null)
        {
            m_costText = GetComponent<TextMeshProUGUI>();
        }

        BigInt cashCost;
        long customerCost;
        if (Data == null)
        {
            cashCost = Economy.Model.PurchaseCashCost(Area, Business);
            customerCost = Economy.Model.PurchaseCustomerCost(Area, Business);
        }
        else
        {
            cashCost = Economy.Model.UpgradeCashCost(Data);
            customerCost = Economy.Model.UpgradeCustomerCost(Data);
        }

        // Cash is checked first, so a step that needs both cash and customers shows only the cash;
        // if both costs are zero or below, the text reads "0".
        if (cashCost.Compare(0) > 0)
        {
            m_costText.text = Format.MoneyWithDollarSign(cashCost);
        }
        else if (customerCost > 0)
        {
            m_costText.text = Format.Customers(customerCost);
        }
        else
        {
            m_costText.text = "0";
        }
    }
}
