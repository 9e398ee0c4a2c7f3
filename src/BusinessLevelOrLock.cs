/*
 * Shows the business level as "major.minor". When a Lock image is set and the business is unowned,
 * it replaces the text with an open or closed lock. Base Start runs OnBusinessUpdate before
 * OnEconomyUpdate, so for an unowned business the lock branch clears the "1.1" written first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SYRIVO.GameShared;

public class BusinessLevelOrLock : BusinessUIComponent
{
    public Image Lock;
    public LevelSelection Level;

    protected override void OnBusinessUpdate()
    {
        int index;
        int majorLevel = 1;
        int minorLevel = 1;
        // An unowned business keeps both parts at 1.
        if (Data == null)
        {
        }
		else
		{
			index = Data.Level;
            if (Level == LevelSelection.NextLevel)
            {
                index++;
            }
            if (Level == LevelSelection.NextBoostLevel)
            {
                // NextBoostLevel replaces the index rather than adding to it.
                index = Economy.Model.BusinessLevels.GetNextMajorLevel(Data.Level);
            }
            majorLevel = Economy.Model.BusinessLevels.GetMajorLevel(index);
            minorLevel = Economy.Model.BusinessLevels.GetMinorLevel(index);
		}
        GetComponent<TextMeshProUGUI>().text = majorLevel + "." + minorLevel;
    }

    protected override void OnEconomyUpdate()
    {
        if (Lock != null)
        {
            if (Data == null)
            {
                Lock.gameObject.SetActive(true);
                GetComponent<TextMeshProUGUI>().text = string.Empty;

                // The lock is open when Economy.Model allows buying this business in its area, and
                // closed otherwise.
                if (Economy.Model.CanPurchase(Area, Business))
                {
                    Lock.sprite = SingletonPersistentBehaviour<Icons>.Instance.LockOpen;
                }
                else
                {
                    Lock.sprite = SingletonPersistentBehaviour<Icons>.Instance.LockClosed;
                }
            }
            else
            {
                Lock.gameObject.SetActive(false);
            }
        }
    }
}
