/*
 * Shows the next purchase or upgrade cost of a business as a text label with one cash or customer
 * icon beside it. OnBusinessUpdate picks which cost to show and which icon is active.
 * OnEconomyUpdate swaps both icons between colour and black-and-white sprites, depending on
 * whether the step can be afforded now. The two callbacks set different things: one decides which
 * icon appears, the other decides its colour.
 */
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BusinessUpgradeCostWithIcon : BusinessUIComponent
{
    TextMeshProUGUI m_costText = null;

    public Image CashIcon;
    public Image CustomerIcon;

    protected override void OnEconomyUpdate()
    {
        // A null Data means the business is not owned, so purchase affordability is tested;
        // otherwise upgrade affordability is tested.
        if ((Data != null && Economy.Model.CanUpgrade(Data)) ||
            (Data == null && Economy.Model.CanPurchase(Area, Business)))
        {
            CashIcon.sprite = SingletonPersistentBehaviour<Icons>.Instance.Cash;
            CustomerIcon.sprite = SingletonPersistentBehaviour<Icons>.Instance.Customer;
        }
        else
        {
            CashIcon.sprite = SingletonPersistentBehaviour<Icons>.Instance.CashBW;
            CustomerIcon.sprite = SingletonPersistentBehaviour<Icons>.Instance.CustomerBW;
        }
    }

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

        if (cashCost > 0)
        {
            m_costText.text = Format.Money(cashCost);
            
            CashIcon.gameObject.SetActive(true);
            CustomerIcon.gameObject.SetActive(false);
        }
        else if (customerCost > 0)
        {
            m_costText.text = Format.Customers(customerCost);

            CashIcon.gameObject.SetActive(false);
            CustomerIcon.gameObject.SetActive(true);
        }
        else
        {
            // Neither cost is positive, so both icons are hidden.
            m_costText.text = "It's free!";

            CashIcon.gameObject.SetActive(false);
            CustomerIcon.gameObject.SetActive(false);
        }
    }
}
