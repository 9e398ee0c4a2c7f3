// Stand-in for the Rcs SDK's set-up and pump (Rcs.RCSSDK, Rcs.Application): the services' answers wait in a queue that Application.Update runs each frame, as the SDK calls back from its update.
using System;
using System.Collections.Generic;

namespace Rcs
{
	public static class RCSSDK
	{
		// The services here are local and need no operation or project set-up; the SDK starts afresh, not suspended.
		public static void Initialize(string operationName, string projectName)
		{
			Application.Activate();
		}
	}

	public static class Application
	{
		public const string ServerProduction = "https://identity.example";

		static readonly Queue<Action> s_answers = new Queue<Action>();
		static bool s_suspended;

		// Runs the answers that were ready before this call; those they cause wait for the next one. Nothing runs while suspended.
		public static void Update()
		{
			if (s_suspended)
				return;
			for (int n = s_answers.Count; n > 0; n--)
				s_answers.Dequeue()();
		}

		public static void Suspend() { s_suspended = true; }

		public static void Activate() { s_suspended = false; }

		internal static void Answer(Action answer) { s_answers.Enqueue(answer); }
	}
}
