/*
 * Fills the Image with synergy progress and writes "current of max" into a child text, if one
 * exists. With max at 0 the bar is empty and the text reads "NA".
 */
using UnityEngine;
using UnityEngine.UI;

public class BusinessSynergyProgress : BusinessUIComponent
{
    protected override void OnBusinessUpdate()
    {
        int currentBonus, nextBonus, current, max;
        string progressText = string.Empty;
        float fillAmount = 0f;
        Economy.Synergies.CalculateSynergyProgress(Business.Key, out current, out max, out currentBonus, out nextBonus);
        if (max > 0)
        {
            // Example: current 2 and max 4 give a half-filled bar and "2 of 4".
            fillAmount = current / (float)max;
            progressText = current + " of " + max;
        }
        else
        {
            fillAmount = 0f;
            progressText = "NA";
        }
        GetComponent<Image>().fillAmount = fillAmount;
        TMPro.TextMeshProUGUI textbox = GetComponentInChildren<TMPro.TextMeshProUGUI>();
        if (textbox != null)
        {
            textbox.text = progressText;
        }
    }
}
