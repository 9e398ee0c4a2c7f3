namespace SYRIVO.GameShared
{
	/// <summary>
	/// Task goal: Increase one business to level X
	/// Value: Highest level achieved
	/// </summary>
	public class LevelUpBusinessTaskTracker : TaskTracker
	{
		/// <summary>
		/// Starts from the highest level among owned businesses, so levels reached before the task
		/// began already count.
		/// </summary>
		public LevelUpBusinessTaskTracker(Engine engine, TaskConfiguration config, TaskData data) : base(engine, config, data)
		{
			foreach (BusinessData bd in Player.Businesses)
			{
				if (bd.Level > Value)
				{
					Value = bd.Level;
				}
			}
		}

		public override void OnUpgradeBusiness(BusinessData business)
		{
			if (business.Level > Value)
			{
				Value = business.Level;
			}
		}

		/// <summary>
		/// A purchased business can start above the current best level.
		/// </summary>
		public override void OnPurchaseBusiness(BusinessData business)
		{
			OnUpgradeBusiness(business);
		}
	}
}
