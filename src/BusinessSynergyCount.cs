/*
 * Shows how many of this business's synergies are active, e.g. "2 of 5 " followed by PostFix. A
 * business with no possible synergies shows LocalBusinessText instead.
 */
using TMPro;

public class BusinessSynergyCount : BusinessUIComponent
{
    public string PostFix;
    public string LocalBusinessText;

    protected override void OnBusinessUpdate()
    {
        int maxSynergyCount, currentSynergyCount;
        Economy.Synergies.GetSynergyCount(Business.Key, out maxSynergyCount, out currentSynergyCount);
        if (maxSynergyCount == 0)
            GetComponent<TextMeshProUGUI>().text = LocalBusinessText;
        else
            GetComponent<TextMeshProUGUI>().text = currentSynergyCount + " of " + maxSynergyCount + " " + PostFix;
    }
}
