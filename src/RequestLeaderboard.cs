/// <summary>
/// Asks for the global, country and friends leaderboards of the signed-in player.
/// </summary>
public class RequestLeaderboard : RequestBase<LeaderboardResponse> {
	public RequestLeaderboard()
		: base(HttpRequestType.GET, "/leaderboard") {
	}
}
