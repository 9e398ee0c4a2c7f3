using SYRIVO.GameShared;

/// <summary>
/// Task goal: Upgrade specific business B (data param) X amount of times (config param) 
/// Value: Tracked by increases in Level of business B
/// </summary>
public class UpgradeBusiness_B_X_TimesTaskTracker : TaskTracker
{
    public UpgradeBusiness_B_X_TimesTaskTracker(Engine engine, TaskConfiguration config, TaskData data) : base(engine, config, data)
    {
        
    }

    /// <summary>
    /// Only the business whose key equals Values[1] counts. Progress is its level minus Values[2]
    /// and never falls. Example: Values[2] 4 at level 7 gives 3.
    /// </summary>
    public override void OnUpgradeBusiness(BusinessData business)
    {
        if (business.Key == Data.Values[1])
        {
            // Max upgrades should be the starting point (Data.Values[2]) + goal upgrades (Config.X)
            if (business.Level - Data.Values[2] > Value)
            {
                Value = business.Level - Data.Values[2];
            }
        }
    }
}
