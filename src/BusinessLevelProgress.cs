/*
 * Shows progress toward the next boost as level over the last level before it. Example: level 7
 * with the next major level at 10 gives "7/9". At the maximum level it shows "Max", and an unowned
 * business shows nothing.
 */
using UnityEngine;
using TMPro;
using SYRIVO.GameShared;

public class BusinessLevelProgress : BusinessUIComponent
{
    protected override void OnBusinessUpdate()
    {
        string text;
        if (Data == null)
        {
            text = string.Empty;
        }
        else if (Data.Level < Economy.Model.MaxBusinessLevel(Business))
        {
            text = Data.Level + "/" + (Economy.Model.BusinessLevels.GetNextMajorLevel(Data.Level) - 1);
        }
        else
        {
            text = "Max";
        }
        GetComponent<TextMeshProUGUI>().text = text;
    }
}
