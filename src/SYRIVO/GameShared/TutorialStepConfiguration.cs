/*
 * Holds the data describing one tutorial step; the constructor gives the strings empty values and
 * sets Restart and Track to true, but leaves the four lists null, which the converter skips.
 */
using System.Collections.Generic;

namespace SYRIVO.GameShared
{
	public class TutorialStepConfiguration
	{
		public string Id;
		public string Sequence;
		public string Description;
		public bool Track;
		public bool Restart;
		public List<TutorialTriggerConfiguration> ActivationTriggers;
		public List<TutorialTriggerConfiguration> DeactivationTriggers;
		public List<TutorialActionConfiguration> OnEnterActions;
		public List<TutorialActionConfiguration> OnExitActions;

		public TutorialStepConfiguration ()
		{
			Id = string.Empty;
			Description = string.Empty;
			Restart = true;
			Track = true;
			Sequence = string.Empty;
		}
	}
}
