// Stand-in for the host engine's UnityEngine.PlayerPrefs: src only reads preferences and none is ever stored, so each read gives its default.
namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static float GetFloat(string key, float defaultValue) { return defaultValue; }
	}
}
