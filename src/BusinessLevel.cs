/*
 * Prints one level number chosen by Level: the current level, the next one, the next boost level,
 * or the minor or major part of the current level.
 */
using TMPro;
using UnityEngine;

public class BusinessLevel : BusinessUIComponent
{
    public LevelSelection Level;

    protected override void OnBusinessUpdate()
    {
        if (Data == null)
        {
            // An unowned business shows "1" for the forward-looking choices and an empty string
            // for the rest.
            if (Level == LevelSelection.NextLevel || Level == LevelSelection.NextBoostLevel || Level == LevelSelection.NextMajorLevel)
            {
                GetComponent<TextMeshProUGUI>().text = "1";
            }
            else
            {
                GetComponent<TextMeshProUGUI>().text = string.Empty;
            }
        }
        else
        {
            int level = 0;
            switch (Level)
            {
                case LevelSelection.CurrentLevel:
                    level = Data.Level;
                    break;
                case LevelSelection.NextLevel:
                    level = Data.Level + 1;
                    break;
                case LevelSelection.NextBoostLevel:
                    level = Economy.Model.BusinessLevels.GetNextMajorLevel(Data.Level);
                    break;
                case LevelSelection.MinorLevel:
                    level = Economy.Model.BusinessLevels.GetMinorLevel(Data.Level);
                    break;
                case LevelSelection.MajorLevel:
                    level = Economy.Model.BusinessLevels.GetMajorLevel(Data.Level);
                    break;
                case LevelSelection.NextMajorLevel:
                    // This is the major part plus one, not a level index. Example: major 3 prints
                    // "4" whatever the minor part is.
                    level = Economy.Model.BusinessLevels.GetMajorLevel(Data.Level) + 1;
                    break;
            }
            GetComponent<TextMeshProUGUI>().text = level.ToString();
        }
    }
}
