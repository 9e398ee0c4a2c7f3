namespace SYRIVO.GameShared
{
	/// <summary>
	/// Task goal: Own X businesses
	/// Value: number of businesses purchased.
	/// </summary>
	public class PurchaseBusinessTaskTracker : TaskTracker 
	{
		/// <summary>
		/// Counts all owned businesses, including those owned before the task started.
		/// </summary>
		public PurchaseBusinessTaskTracker(Engine engine, TaskConfiguration config, TaskData data) : base(engine, config, data)
		{
			Value = Player.Businesses.Count;
		}

		public override void OnPurchaseBusiness(BusinessData business)
		{
			Value = Player.Businesses.Count;
		}
	}
}
