// Stand-in for the host engine's UnityEngine.Time: frame times that follow the real clock; timeScale holds what is set.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal static readonly Stopwatch s_clock = Stopwatch.StartNew();
		internal static float s_time, s_unscaledTime, s_deltaTime, s_unscaledDeltaTime, s_levelLoadTime;
		internal static int s_frameCount;

		public static float time { get { return s_time; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
		public static int frameCount { get { return s_frameCount; } }
		public static float timeScale = 1f;
		// A frame's deltaTime is at most this, as on the device after a stall.
		public static float maximumDeltaTime = 1f / 3f;
	}
}
