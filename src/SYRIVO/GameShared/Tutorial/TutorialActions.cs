/*
 * Tutorial action handlers. Each takes a TutorialActionConfiguration and passes its Value string
 * either to the tutorial model's view state or to an engine subsystem: spinner, steal, tasks, map
 * drops or player flags. Actions that need no argument ignore the configuration.
 */
using System.Collections.Generic;
namespace SYRIVO.GameShared.Tutorial
{
	public class TutorialActions
	{
		public TutorialModel m_model;
		public TutorialActions(TutorialModel model)
		{
			m_model = model;
		}
		
		public PlayerData Player { get { return m_model.Engine.Player; } }
		public Engine Engine { get { return m_model.Engine; } }

		public void ShowOverlay(TutorialActionConfiguration config)
		{
			m_model.ViewState.ShowOverlay(config.Value);
		}
		
		public void CloseOverlay(TutorialActionConfiguration config)
		{
			m_model.ViewState.CloseOverlay();
		}
		
		public void SetTutorialHighlight(TutorialActionConfiguration config)
		{
			m_model.ViewState.SetHighlight(config.Value);
		}

		public void SetTutorialText(TutorialActionConfiguration config)
		{
			// The text key is passed empty; only Value is supplied.
			m_model.ViewState.SetText(string.Empty,  config.Value);
		}
		
		public void SetTaskDialogText(TutorialActionConfiguration config)
		{
			m_model.ViewState.SetTaskDialogText(config.Value);
		}

		public void ShowView(TutorialActionConfiguration config)
		{
			m_model.ViewState.ShowView(config.Value);
		}
		public void MapZoomTo(TutorialActionConfiguration config)
		{
			m_model.ViewState.MapZoomTo(config.Value);
		}

		public void ShowGuideFinger(TutorialActionConfiguration config)
		{
			m_model.ViewState.ShowGuideFinger(config.Value);
		}

		public void HideGuideFinger(TutorialActionConfiguration config)
		{
			m_model.ViewState.HideGuideFinger();
		}
	
		public void HideText(TutorialActionConfiguration config)
		{
			m_model.ViewState.HideText();
		}
		
		public void Spin(TutorialActionConfiguration config)
		{
			m_model.ViewState.Spin(config.Value);
		}

		public void NamePopup(TutorialActionConfiguration config)
	    {
	    	m_model.ViewState.NamePopup(config.Value);
	    }

	    public void AvatarPopup(TutorialActionConfiguration config)
	    {
	    	m_model.ViewState.AvatarPopup();
	    }

		/// <summary>
		/// The player's spinner configuration changes only when the spinner accepts the name;
		/// otherwise the failure is logged and the old one stays.
		/// </summary>
		public void SetSpinnerConfiguration(TutorialActionConfiguration config)
		{
			bool ok = m_model.Engine.Spinner.SetSpinnerConfiguration(config.Value);
			if (!ok)
			{
				Engine.Debug.Log("Spinner configuration not found: " + config.Value);
			}
			else
			{
				Player.SpinnerConfiguration = config.Value;				
			}
		}
		
		/// <summary>
		/// Ignores the configuration and installs three fixed placeholder targets with 31000, 15000
		/// and 9000 customers. All are marked King, with Uid "0" and neither revenge nor shield.
		/// </summary>
		public void SetTutorialStealTargets(TutorialActionConfiguration config)
		{

			List<StealTarget> targets = new List<StealTarget>();

			StealTarget target = new StealTarget();
			target.Customers = 31000;
			target.King = true;
			target.Name = "WhatWhatWhat";
			target.Placeholder = true;
			target.Uid = "0";
			target.Revenge = false;
			target.Shield = false;
			targets.Add(target);
			
			target = new StealTarget();
			target.Customers = 15000;
			target.King = true;
			target.Name = "BossMan";
			target.Placeholder = true;
			target.Uid = "0";
			target.Revenge = false;
			target.Shield = false;
			targets.Add(target);
			
			target = new StealTarget();
			target.Customers = 9000;
			target.King = true;
			target.Name = "MrBusiness";
			target.Placeholder = true;
			target.Uid = "0";
			target.Revenge = false;
			target.Shield = false;
			targets.Add(target);

			Engine.Steal.SetStealTargets(targets);
		}

    	/// <summary>
    	/// Starts the task whose id is Value at progress 0; a false result from AddTask is
    	/// discarded.
    	/// </summary>
    	public void StartTask(TutorialActionConfiguration config)
    	{
    		m_model.Engine.Tasks.AddTask(new TaskData(config.Value, 0));
    	}
    	
		/// <summary>
		/// Value must be an integer id, since int.Parse throws on anything else; the view refreshes
		/// its map drops after creation.
		/// </summary>
		public void CreateMapDrop(TutorialActionConfiguration config)
		{
			int id = int.Parse(config.Value);
			m_model.Engine.MapDrop.CreateMapDrop(id);
			m_model.ViewState.UpdateMapDrops();
		}

		/// <summary>
		/// Value is parsed as a long and set as a player flag; a non-numeric value makes long.Parse
		/// throw.
		/// </summary>
		public void SetPlayerFlag(TutorialActionConfiguration config)
		{
			long flag = long.Parse(config.Value);
			m_model.Engine.Player.SetFlag(flag);
		}
	}
}
