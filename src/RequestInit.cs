/// <summary>
/// Signs in to the game server with the identity service's access token; the answer carries the
/// server's player data, the PvP events and the server time.
/// </summary>
public class RequestInit : RequestBase<LoginResponse> {
	public RequestInit(string accessToken)
		: base(HttpRequestType.POST, "/login", new { accessToken = accessToken }) {
	}
}
