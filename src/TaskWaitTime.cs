/*
 * Writes, once a second, how long until new small and big scheduled tasks arrive, from the economy
 * engine or from the two test values when TestMode is set. The loop restarts each time the
 * component is enabled.
 */
using System.Collections;
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

public class TaskWaitTime : MonoBehaviour
{
    public TextMeshProUGUI DescriptionText;
    public bool TestMode = false;

    private TaskOverlay m_overlay;

    /// <summary>
    /// With these values both parts appear: the small task wait first, then the big task wait.
    /// </summary>
    public int TestSecondsUntilEasyTask = 123;
    public int TestSecondsUntilHardTask = 12;


    private void OnEnable()
    {
        m_overlay = TransformCategory.FindComponentInParents<TaskOverlay>(transform);
        StartCoroutine(UpdateTimeText());
    }


    private IEnumerator UpdateTimeText()
    {
        while (true)
        {
            // Stay zero when neither test mode nor an engine applies, which leaves "New Tasks
            // Imminent!".
            long secondsUntilHardTask = 0;
            long secondsUntilEasyTask = 0;
            if (TestMode)
            {
                secondsUntilHardTask = TestSecondsUntilHardTask;
                secondsUntilEasyTask = TestSecondsUntilEasyTask;
            }
            else if (Economy.Engine != null)
            {
                secondsUntilHardTask = Economy.Engine.Tasks.GetSecondsUntilNewTasks(TaskCategory.ScheduledHard);
                secondsUntilEasyTask = Economy.Engine.Tasks.GetSecondsUntilNewTasks(TaskCategory.ScheduledEasy);
            }

            // Only an easy wait gives the small text; only a hard wait replaces the default with
            // the big text; both join the two with a space; neither keeps the default.
            string text = "New Tasks Imminent!";
            if(secondsUntilEasyTask > 0)
            {
                text = "Next small task in " + TimeUtility.SecondsToHoursMinutesSeconds(secondsUntilEasyTask) + ".";
            }

            if (secondsUntilHardTask > 0)
            {
                if(secondsUntilEasyTask > 0)
                {
                    text += " ";
                }
                else
                {
                    text = string.Empty;
                }

                text += "Next big task in " + TimeUtility.SecondsToHoursMinutesSeconds(secondsUntilHardTask) + ".";
            }

            DescriptionText.text = text;
            yield return new WaitForSeconds(1);
        }
    }
}
