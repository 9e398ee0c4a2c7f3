namespace SYRIVO.GameShared
{
	/// <summary>
	/// Task goal: Upgrade X amount of business at level Y
	/// Value: Number of business which is at level Y or higher
	/// </summary>
	public class UpgradeBusinessesToLevelTaskTracker : TaskTracker
	{
		/// <summary>
		/// Recounts from scratch, so the argument is unused and null is fine. The override is
		/// sealed, so this constructor call can't reach a subclass override.
		/// </summary>
		public UpgradeBusinessesToLevelTaskTracker(Engine engine, TaskConfiguration config, TaskData data) : base(engine, config, data)
		{
			OnUpgradeBusiness(null);
		}

		public sealed override void OnUpgradeBusiness(BusinessData business)
		{
			int total = 0;
			foreach (BusinessData bd in Player.Businesses)
			{
				// A business counts once it is at level Y or above.
				if (bd.Level >= Config.Y)
				{
					total++;
				}
			}
			Value = total;
		}

		public override void OnPurchaseBusiness(BusinessData business)
		{
			OnUpgradeBusiness(business);
		}
	}
}
