/*
 * Shows or hides its children depending on whether a running upgrade-business task targets this
 * business. TaskActive asks for display while such a task runs, and TaskNotActive while none runs
 * or the business is unowned. Meeting either condition is enough, so with both flags set the
 * children are always shown.
 */
using UnityEngine;

public class BusinessTaskStateActivator : BusinessStateActivator
{
    public bool TaskActive;
    public bool TaskNotActive;

    protected override void OnEconomyUpdate()
    {
        var show = 0;
        // Counts each matching task, so show can exceed 1; below, only zero versus positive
        // matters.
        if (TaskActive && Data != null)
        {
            var runningTasks = Economy.Model.Engine.Tasks.RunningTasks;
            foreach (var task in runningTasks)
            {
                if (task is SYRIVO.GameShared.UpgradeBusiness_B_X_TimesTaskTracker)
                {
                    var upgradeTask = task as SYRIVO.GameShared.UpgradeBusiness_B_X_TimesTaskTracker;
                    if (upgradeTask.GetBusinessKey() == Data.Key)
                    {
                        show++;
                    }
                }
            }
        }

        // An unowned business counts as having no task.
        if (TaskNotActive && Data == null)
        {
            show++;
        }

        if (TaskNotActive && Data != null)
        {
            var runningTasks = Economy.Model.Engine.Tasks.RunningTasks;
            var hasTaskForBusiness = false;
            foreach (var task in runningTasks)
            {
                if (task is SYRIVO.GameShared.UpgradeBusiness_B_X_TimesTaskTracker)
                {
                    var upgradeTask = task as SYRIVO.GameShared.UpgradeBusiness_B_X_TimesTaskTracker;
                    if (upgradeTask.GetBusinessKey() == Data.Key)
                    {
                        hasTaskForBusiness = true;
                    }
                }
            }

            if (!hasTaskForBusiness)
            {
                show++;
            }
        }

        // Exactly one of these two branches runs.
        if (show == 0)
        {
            HideAll();
        }

        if (show > 0)
        {
            ShowAll();
        }
    }

    protected override void OnBusinessUpdate()
    {
        OnEconomyUpdate();
    }
}
