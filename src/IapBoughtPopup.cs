using System.Collections.Generic;
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

/// <summary>
/// Confirms purchases: shows the hard currency they gave. Its close button uses ClosePopup.
/// </summary>
public class IapBoughtPopup : MonoBehaviour
{
    public TextMeshProUGUI HardCurrencyText;

    public void SetValues(List<IapConfigurationRow> purchases)
    {
        long hardCurrency = 0;
        foreach (IapConfigurationRow row in purchases)
        {
            hardCurrency += row.HardCurrency;
        }
        HardCurrencyText.text = string.Empty + hardCurrency;
    }
}
