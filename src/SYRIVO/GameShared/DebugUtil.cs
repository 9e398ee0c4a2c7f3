/*
 * Sends messages to the Unity debug log, printing a null object as the text "null".
 */
namespace SYRIVO.GameShared
{
	public static class DebugUtil
	{
		public static void Print(object o)
		{
			if (o == null)
			{
				Print("null");
			}
			else
			{
				Print(o.ToString());
			}
		}

		public static void Print(string message)
		{
			UnityEngine.Debug.Log(message);
		}
	}
}
