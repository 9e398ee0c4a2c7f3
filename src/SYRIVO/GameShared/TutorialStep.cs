/*
 * Pairs a step's configuration with the runtime trigger and action lists built from it; the
 * constructor starts all four lists empty so TutorialStepConverter can append to them.
 */
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
	public class TutorialStep
	{
		public TutorialStepConfiguration Config;
		public List<Trigger> ActivationTriggers;
		public List<Trigger> DeactivationTriggers;
		public List<TutorialAction> OnEnterActions;
		public List<TutorialAction> OnExitActions;

		public TutorialStep (TutorialStepConfiguration config)
		{
			Config = config;
			ActivationTriggers = new List<Trigger>();
			DeactivationTriggers = new List<Trigger>();
			OnEnterActions = new List<TutorialAction>();
			OnExitActions = new List<TutorialAction>();
		}
	}
}
