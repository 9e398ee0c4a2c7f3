namespace SYRIVO.GameShared
{
	/// <summary>
	/// This task is triggerd when a player successfully steals.
	/// </summary>
	public class StealTaskTracker : TaskTracker
	{
		#region Constructors 

		public StealTaskTracker (Engine engine, TaskConfiguration config, TaskData data) : base (engine, config, data) {}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Adds the target's whole customer count, so a steal of 40 customers adds 40; shielded
		/// targets add nothing.
		/// </summary>
		override public void OnStealResult (int target)
		{
			// Only triggered if we're not stealing from someone with a shield.
			if (!m_engine.Player.StealTargets [target].Shield)
			{
				Value += m_engine.Player.StealTargets [target].Customers;
			}
		}

		#endregion
	}
}
