using SYRIVO.GameShared;

/// <summary>
/// Task goal: Earn at least X (config value) "custumers per hour"
/// Value: Tracked by sum of: Earnings param in Spinner, any other source of Earnings, such
/// as perks(industry perk), DJs etc. 
/// </summary>
public class EarnRateTaskTracker : TaskTracker 
{
    /// <summary>
    /// Mirrors Player.Earnings at creation, on recalculation and on level-up, so progress can also
    /// drop. The Value setter caps it at X.
    /// </summary>
    public EarnRateTaskTracker(Engine engine, TaskConfiguration config, TaskData data) : base(engine, config, data)
    {
		Value = Player.Earnings.LongValue();
    }

	public override void OnRecalculateEarnings(BusinessData business)
	{
		Value = Player.Earnings.LongValue();
	}
	
    public override void OnPlayerLevelUp(PlayerLevelConfigurationRow levelUpData)
    {
    	Value = Player.Earnings.LongValue();
    }
}
