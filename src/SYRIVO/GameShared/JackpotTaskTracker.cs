namespace SYRIVO.GameShared
{
	/// <summary>
	/// This task is triggerd when a player successfully collects a jackpot.
	/// </summary>
	public class JackpotTaskTracker : TaskTracker
	{
		#region Constructors 

		public JackpotTaskTracker (Engine engine, TaskConfiguration config, TaskData data) : base (engine, config, data) {}

		#endregion
		
		#region Event Handlers 

		/// <summary>
		/// Adds one for each spin after which an active jackpot is ready to collect; other spins
		/// add nothing.
		/// </summary>
		override public void OnSpin (int resultSector, int cheatSector)
		{
			if (m_engine.Spinner.IsJackpotActive () && m_engine.Spinner.IsJackpotReadyToCollect ())
			{
				Value++;
			}
		}

		#endregion
	}
}
