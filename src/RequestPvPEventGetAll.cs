/// <summary>
/// Asks for all PvP events.
/// </summary>
public class RequestPvPEventGetAll : RequestBase<PvPEventList> {
	public RequestPvPEventGetAll()
		: base(HttpRequestType.GET, "/pvp/events") {
	}
}
