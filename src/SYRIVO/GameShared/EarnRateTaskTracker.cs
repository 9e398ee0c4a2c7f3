namespace SYRIVO.GameShared
{
	/// <summary>
	/// This task is triggerd when a player achieves a specific earn-rate-per-hour.
	/// </summary>
	public class EarnRateTaskTracker : TaskTracker
	{
		#region Constructors 

		public EarnRateTaskTracker (Engine engine, TaskConfiguration config, TaskData data) : base (engine, config, data) {}

		#endregion

		#region Event Handlers 

		/// <summary>
		/// Value is replaced, not added to, so it drops when earnings drop; earnings of 250 give
		/// 15000.
		/// </summary>
		override public void OnEconomyUpdate ()
		{
			Value = Player.Earnings.LongValue () * 60;
		}

		#endregion
	}
}
