/*
 * Builds a runtime TutorialStep from its configuration by mapping each action and trigger type
 * string to the matching member of the model's ActionTypes or TriggerTypes. Convert fills the
 * step's enter and exit actions, then its activation and deactivation triggers, through two list
 * helpers that skip a null configuration list. An unrecognised type string produces a null entry
 * that is still added, so list positions match the configuration.
 */
using System.Collections.Generic;
using System;

namespace SYRIVO.GameShared
{
	/// <summary>
	/// Business Tycoon's specific tutorial implementation
	/// </summary>
	public class TutorialStepConverter
	{
		/// <summary>
		/// Holds no state; all conversion goes through the static methods.
		/// </summary>
		public TutorialStepConverter ()
		{
		}

		private static TutorialAction ConvertAction(TutorialModel model, TutorialActionConfiguration config)
		{
			TutorialAction action = null;
			// Several configuration names differ from the member they select, such as
			// ShowTutorialHighlight to SetTutorialHighlight and NameQuestionPopup to NamePopup;
			// matching is case-sensitive, and an unmatched type leaves action null.
			switch (config.Type)
			{
				case "ShowOverlay":
					action = new TutorialAction(model.ActionTypes.ShowOverlay);
					break;
				case "ShowTutorialHighlight":
					action = new TutorialAction(model.ActionTypes.SetTutorialHighlight);
					break;
				case "ShowTutorialText":
					action = new TutorialAction(model.ActionTypes.SetTutorialText);
					break;
				case "HideTutorialText":
					action = new TutorialAction(model.ActionTypes.HideText);
					break;
				case "HideOverlay":
					action = new TutorialAction(model.ActionTypes.CloseOverlay);
					break;
				case "ShowView":
					action = new TutorialAction(model.ActionTypes.ShowView);
					break;
				case "MapZoomTo":
					action = new TutorialAction(model.ActionTypes.MapZoomTo);
					break;
				case "ShowGuideFinger":
					action = new TutorialAction(model.ActionTypes.ShowGuideFinger);
					break;
				case "HideGuideFinger":
					action = new TutorialAction(model.ActionTypes.HideGuideFinger);
					break;
				case "Spin":
					action = new TutorialAction(model.ActionTypes.Spin);
					break;
				case "NameQuestionPopup":
					action = new TutorialAction(model.ActionTypes.NamePopup);
					break;
				case "SelectAvatarPopup":
					action = new TutorialAction(model.ActionTypes.AvatarPopup);
					break;
				case "SpinnerConfiguration":
					action = new TutorialAction(model.ActionTypes.SetSpinnerConfiguration);
					break;
                case "SetTutorialStealTargets":
                    action = new TutorialAction(model.ActionTypes.SetTutorialStealTargets);
                    break;
				case "StartTask":
					action = new TutorialAction(model.ActionTypes.StartTask);
					break;
				case "SetTaskDialogText":
					action = new TutorialAction(model.ActionTypes.SetTaskDialogText);
					break;
				case "CreateMapDrop":
					action = new TutorialAction(model.ActionTypes.CreateMapDrop);
					break;
                case "SetPlayerFlag":
                    action = new TutorialAction(model.ActionTypes.SetPlayerFlag);
                    break;
			}
			return action;
		}

		private static Trigger ConvertTrigger(TutorialModel model, TutorialTriggerConfiguration triggerConfig)
		{
			Trigger trigger = null;
			// Event selects OnEventOccurred, Customers selects CustomerCount and Cash selects
			// CashCount; every other name matches its member, and an unknown name returns null.
			switch (triggerConfig.Type)
			{
				case "View":
					trigger = new Trigger(model.TriggerTypes.View);
					break;
				case "FirstBusinessLevel":
					trigger = new Trigger(model.TriggerTypes.FirstBusinessLevel);
					break;
				case "SecondBusinessLevel":
					trigger = new Trigger(model.TriggerTypes.SecondBusinessLevel);
					break;
				case "Event":
					trigger = new Trigger(model.TriggerTypes.OnEventOccurred);
					break;
				case "Customers":
					trigger = new Trigger(model.TriggerTypes.CustomerCount);
					break;
				case "Cash":
					trigger = new Trigger(model.TriggerTypes.CashCount);
					break;
				case "LevelUp":
					trigger = new Trigger(model.TriggerTypes.LevelUp);
					break;
				case "TaskComplete":
					trigger = new Trigger(model.TriggerTypes.TaskComplete);
					break;
			}
			return trigger;
		}

		/// <summary>
		/// The configuration object itself is kept on the step, so later changes to it are visible
		/// through step.Config.
		/// </summary>
		public static TutorialStep Convert (TutorialModel model, TutorialStepConfiguration config)
		{
			TutorialStep step = new TutorialStep(config);
			ConvertActionList(model, config.OnEnterActions, step.OnEnterActions);
			ConvertActionList(model, config.OnExitActions, step.OnExitActions);
			ConvertTriggerList(model, config.ActivationTriggers, step.ActivationTriggers);
			ConvertTriggerList(model, config.DeactivationTriggers, step.DeactivationTriggers);
			return step;
		}

		private static void ConvertActionList(TutorialModel model, List<TutorialActionConfiguration> configs, List<TutorialAction> actions)
		{
			// A missing list leaves the step's list empty rather than failing, since
			// TutorialStepConfiguration does not create its lists.
			if (configs == null)
			{
				return;
			}
			foreach(TutorialActionConfiguration c in configs)
			{
				actions.Add(ConvertAction(model, c));
			}
		}

		private static void ConvertTriggerList(TutorialModel model, List<TutorialTriggerConfiguration> configs, List<Trigger> triggers)
		{
			// Same null handling as for actions; trigger order follows the configuration order.
			if (configs == null)
			{
				return;
			}
			foreach(TutorialTriggerConfiguration c in configs)
			{
				triggers.Add(ConvertTrigger(model, c));
			}
		}
	}
}
