// Stand-in for the host engine's UnityEngine.Screen: a phone's portrait screen, 1080 x 1920 pixels at 480 dpi.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi { get { return 480f; } }
	}
}
