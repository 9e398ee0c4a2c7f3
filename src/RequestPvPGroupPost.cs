using SYRIVO.GameShared;

/// <summary>
/// Stores the player's progress in a PvP group.
/// </summary>
public class RequestPvPGroupPost : RequestBase<EmptyResponse> {
	public RequestPvPGroupPost(long groupId, PvPGroupData data)
		: base(HttpRequestType.POST, "/pvp/groups/" + groupId, data) {
	}
}
