namespace SYRIVO.GameShared
{
	/// <summary>
	/// This task is triggerd when a player upgrades a specific business a specific number of times.
	/// </summary>
	public class UpgradeBusiness_B_X_TimesTaskTracker : TaskTracker
	{
		#region Constructors 

		public UpgradeBusiness_B_X_TimesTaskTracker (Engine engine, TaskConfiguration config, TaskData data) : base (engine, config, data) {}

		#endregion

		/// <summary>
		/// The goal is Values[2] of this task's data; Values[1] holds the chosen business key.
		/// </summary>
		override public long GetMaxValue ()
		{
			return m_data.Values [2];
		}

		#region Event Handlers 

		/// <summary>
		/// Only the business whose Key equals Values[1] counts, one per call; buying it counts too.
		/// </summary>
		override public void OnUpgradeBusiness (BusinessData business)
		{
			if (business.Key == m_data.Values [1])
			{
				Value++;
			}
		}

		override public void OnPurchaseBusiness (BusinessData business)
		{
			OnUpgradeBusiness (business);
		}

		#endregion
		
		public int GetBusinessKey ()
		{
			return (int)m_data.Values [1];
		}
	}
}
