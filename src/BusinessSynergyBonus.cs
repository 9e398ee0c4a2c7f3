/*
 * Shows this business's synergy bonus as "+N%", with N taken straight from Economy.Synergies.
 */
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

public class BusinessSynergyBonus : BusinessUIComponent
{
    protected override void OnBusinessUpdate()
    {
        GetComponent<TextMeshProUGUI>().text = "+" + Economy.Synergies.GetSynergyBonusPercentage(Business.Key) + "%";
    }
}
