/*
 * Shows a localized line about this business's combination bonus, with $1 as the partner business
 * name and $2 as a percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class BusinessCombinationName : BusinessUIComponent
{
    protected override void OnBusinessUpdate()
    {
        var name = Economy.Synergies.GetCombinationBusinessName(Business.Key);
        var bonus = Economy.Engine.Configuration.SynergyConfiguration.Configuration.BonusPerCombination;
        var current = Economy.Synergies.GetCombinationBonusPercentage(Business.Key);

        // An earned bonus is reported when it is above zero. Otherwise, if a partner business
        // exists, the configured bonus per combination is offered. If there is neither, a fallback
        // message is shown.
        if (current > 0)
        {
            GetComponent<TMPro.TextMeshProUGUI>().text = Localization.Get("+$2% for owning $1", name, current);
        }
        else if (name != null)
        {
            GetComponent<TMPro.TextMeshProUGUI>().text = Localization.Get("Get +$2% bonus when you own $1",name,bonus);
        }
        else
        {
            GetComponent<TMPro.TextMeshProUGUI>().text = Localization.Get("No combination bonuses available.");
        }
    }
}
