using SYRIVO.GameShared;

/// <summary>
/// The client engine's debug log, written to the game's log.
/// </summary>
public class ClientDebugLog : IDebugLog {

	public void Log(string str) {
		Logging.Log(str);
	}

	public void Log(string context, string txt) {
		Logging.Log(context + ": " + txt);
	}
}
