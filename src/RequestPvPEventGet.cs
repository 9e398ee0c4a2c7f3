using SYRIVO.GameShared;

/// <summary>
/// Asks for one PvP event by id.
/// </summary>
public class RequestPvPEventGet : RequestBase<PvPEvent> {
	public RequestPvPEventGet(int eventId)
		: base(HttpRequestType.GET, "/pvp/events/" + eventId) {
	}
}
