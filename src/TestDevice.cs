using UnityEngine;

/// <summary>
/// The log that test devices send to the server; here it goes to the local log.
/// </summary>
public static class TestDevice {

	public enum LogLevel {
		Fault
	}

	public static void ServerLog(string category, LogLevel level, string message) {
		Debug.LogWarning("[" + category + "] " + level + ": " + message);
	}
}
