/// <summary>
/// Asks for the player data of the players on the server, for the market rankings.
/// </summary>
public class RequestGetPlayers : RequestBase<GetPlayersResponse> {
	public RequestGetPlayers()
		: base(HttpRequestType.GET, "/players") {
	}
}
