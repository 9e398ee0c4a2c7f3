/// <summary>
/// Stores the current player data on the server.
/// </summary>
public class RequestPostPlayer : RequestBase<PostPlayerResponse> {
	public RequestPostPlayer()
		: base(HttpRequestType.POST, "/player", new { playerData = GameProgress.Current }) {
	}
}
