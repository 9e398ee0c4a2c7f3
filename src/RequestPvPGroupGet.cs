using SYRIVO.GameShared;

/// <summary>
/// Asks for a PvP group with its players' data.
/// </summary>
public class RequestPvPGroupGet : RequestBase<PvPGroup> {
	public RequestPvPGroupGet(long groupId)
		: base(HttpRequestType.GET, "/pvp/groups/" + groupId) {
	}
}
