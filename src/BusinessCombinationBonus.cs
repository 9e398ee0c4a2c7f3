/*
 * Shows the combination bonus percentage for this business as text, for example "+10%".
 */
using UnityEngine;

public class BusinessCombinationBonus : BusinessUIComponent
{
    protected override void OnBusinessUpdate()
    {
        GetComponent<TMPro.TextMeshProUGUI>().text = "+" + Economy.Synergies.GetCombinationBonusPercentage(Business.Key) + "%";
    }
}
