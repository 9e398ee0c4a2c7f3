/*
 * Passes each message unchanged to the Unity console through Debug.Log.
 */
namespace SYRIVO.GameShared
{
    public static class Logging
    {
        public static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
