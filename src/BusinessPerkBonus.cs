/*
 * Shows the perk revenue multiplier as a gain over 100, e.g. 125 becomes "+25%".
 */
using TMPro;

public class BusinessPerkBonus : BusinessUIComponent
{
    protected override void OnBusinessUpdate()
    {
        GetComponent<TextMeshProUGUI>().text = "+" + (Economy.Perk.GetRevenueIncreaseMultiplier(Business.Key) - 100) + "%";
    }
}
