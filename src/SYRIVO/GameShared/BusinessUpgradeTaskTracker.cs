namespace SYRIVO.GameShared
{
	/// <summary>
	/// This task is triggerd when a player upgrades a business.
	/// </summary>
	public class BusinessUpgradeTaskTracker : TaskTracker
	{
		#region Constructors 

		public BusinessUpgradeTaskTracker (Engine engine, TaskConfiguration config, TaskData data) : base (engine, config, data) {}

		#endregion

		#region Event Handlers 

		/// <summary>
		/// Each call adds exactly one, whatever the business.
		/// </summary>
		override public void OnUpgradeBusiness (BusinessData business)
		{
			Value++;
		}

		/// <summary>
		/// Purchases count as upgrades, so buying a business and then upgrading it once adds 2.
		/// </summary>
		override public void OnPurchaseBusiness (BusinessData business)
		{
			OnUpgradeBusiness (business);
		}

		#endregion
	}
}
