namespace SYRIVO.GameShared
{
	/// <summary>
	/// Task goal: Get X amount of customers from any source
	/// Value: Tracked by increases in Customers
	/// </summary>
	public class CustomerGainTaskTracker : TaskTracker
	{
		private long m_currentCustomers;

		/// <summary>
		/// The count at creation is the baseline. Only rises add progress. Example: 100 then 130
		/// adds 30, and a later 120 adds nothing but resets the baseline to 120.
		/// </summary>
		public CustomerGainTaskTracker(Engine engine, TaskConfiguration config, TaskData data) : base(engine, config, data)
		{
			m_currentCustomers = engine.Player.Customers;
		}

		public override void OnEconomyUpdate()
		{
			if (Player.Customers > m_currentCustomers)
			{
				Value += Player.Customers - m_currentCustomers;
			}
			m_currentCustomers = Player.Customers;
		}
	}
}
