/*
 * Drives a popup that offers to finish a business upgrade with hard currency. Each frame it closes
 * itself once cash covers the upgrade; otherwise it shows the cash shortfall and what that
 * shortfall costs in hard currency.
 */
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

public class BuyBusinessUpgrade : MonoBehaviour
{
    public TextMeshProUGUI PriceText;
    public TextMeshProUGUI MissingCashText;
    public BusinessData Data;
    public GameObject PriceInfo;

    void Update()
    {
        if (Economy.Model.CanUpgrade(Data))
        {
            GetComponent<ClosePopup>().Close();
        }
        else
        {
            BigInt missingCash = Economy.Model.UpgradeCashCost(Data) - Economy.Model.Player.Cash;
            MissingCashText.text = "" + Format.MoneyShort(missingCash);
            PriceText.text = "" + Economy.Model.GetCompensateCashHardCurrencyCost(missingCash);
        }
    }



    public void UpgradeWithHardCurrency()
    {
        if (Economy.Model.UpgradeBusinessWithHardCurrency(Data))
        {
            SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_hardcurrency_usage");
            GetComponent<ClosePopup>().Close();
        }
        else
        {
            // A failed hard-currency upgrade opens the in-app purchase shop instead and leaves
            // this popup open.
            SingletonPersistentBehaviour<PopupFactory>.Instance.ShowIapShop();
        }
    }
}
