/// <summary>
/// Joins the player to a PvP event; the answer is the group the player was put in.
/// </summary>
public class RequestPvPEventPost : RequestBase<PvPEventJoinResponse> {
	public RequestPvPEventPost(int eventId)
		: base(HttpRequestType.POST, "/pvp/events/" + eventId) {
	}
}
