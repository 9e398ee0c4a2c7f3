/// <summary>
/// Asks for the player's Facebook friends that play the game.
/// </summary>
public class RequestGetFacebookFriends : RequestBase<GetFacebookFriendsResponse> {
	public RequestGetFacebookFriends()
		: base(HttpRequestType.GET, "/facebook/friends") {
	}
}
