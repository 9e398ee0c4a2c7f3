/*
 * Evaluates tutorial trigger conditions against the model's player data, task list and view state.
 * Each predicate reads its argument from config.Value, either a view, event or task name or a
 * number parsed with Int32.Parse, which throws on non-numeric text.
 */
using System;

namespace SYRIVO.GameShared.Tutorial
{
	/// <summary>
	/// Business Tycoon's specific tutorial implementation
	/// </summary>
	public class TutorialTriggers
	{
		private TutorialModel m_model;

		private PlayerData Player { get { return m_model.Engine.Player; }}
		private IViewState ViewState { get { return m_model.ViewState; }}

		public TutorialTriggers (TutorialModel model)
		{
			m_model = model;
		}

		public bool View(TutorialTriggerConfiguration config)
		{
			return m_model.ViewState.IsCurrentView(config.Value);
		}			

		public bool FirstBusinessLevel(TutorialTriggerConfiguration config)
		{
			PlayerData player = m_model.Engine.Player;
			if (player.Businesses.Count == 0)
			{
				return false;
			}
			return player.Businesses[0].Level >= Int32.Parse(config.Value);
		}

		public bool SecondBusinessLevel(TutorialTriggerConfiguration config)
		{
			PlayerData player = m_model.Engine.Player;
			if (player.Businesses.Count < 2)
			{
				return false;
			}
			return player.Businesses[1].Level >= Int32.Parse(config.Value);
		}

		public bool OnEventOccurred(TutorialTriggerConfiguration config)
		{
			return m_model.ViewState.HasEventOccurred(config.Value);
		}

		public bool CustomerCount(TutorialTriggerConfiguration config)
		{
			return m_model.Engine.Player.Customers >= Int32.Parse(config.Value);
		}

		public bool CashCount(TutorialTriggerConfiguration config)
		{
			// The threshold is multiplied by 100 before comparing, so a Value of 50 requires cash
			// of at least 5000.
			return m_model.Engine.Player.Cash.LongValue() >= Int32.Parse(config.Value) * 100;
		}

		public bool TaskComplete(TutorialTriggerConfiguration config)
		{
			return m_model.Engine.Tasks.GetRunningTask(config.Value) == null;
		}

		public bool LevelUp(TutorialTriggerConfiguration config)
		{
			// Holds off while the LevelUp view is showing, unless views cannot be verified, in
			// which case the level alone decides.
			return Player.Level >= Int32.Parse(config.Value) && (!ViewState.CanVerifyViews() || !ViewState.IsCurrentView("LevelUp"));
		}
	}
}
