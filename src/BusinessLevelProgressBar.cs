/*
 * Fills the Image by current level over the level before the next major level, e.g. 7 / 9 ≈ 0.78.
 * An unowned business shows an empty bar.
 */
using SYRIVO.GameShared;
using UnityEngine;
using UnityEngine.UI;

public class BusinessLevelProgressBar : BusinessUIComponent
{
    protected override void OnBusinessUpdate()
    {
        if (Data != null)
        {
            GetComponent<Image>().fillAmount = Data.Level / (float)(Economy.Model.BusinessLevels.GetNextMajorLevel(Data.Level) - 1);
        }
        else
        {
            GetComponent<Image>().fillAmount = 0f;
        }
    }
}
