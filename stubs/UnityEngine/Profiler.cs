// Stand-in for the host engine's UnityEngine.Profiling.Profiler: keeps its setting, measures nothing.
namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static int maxNumberOfSamplesPerFrame;
	}
}
