using SYRIVO.GameShared;

/// <summary>
/// Sessions of the Flurry analytics service. The service is not here: it only keeps whether a
/// session is running and logs its start and end.
/// </summary>
public class FlurryHandler {

	public static FlurryHandler Instance { get; } = new FlurryHandler();

	public bool SessionRunning { get; private set; }

	public void StartSession() {
		SessionRunning = true;
		Logging.Log("Flurry session started");
	}

	public void EndSession() {
		SessionRunning = false;
		Logging.Log("Flurry session ended");
	}
}
