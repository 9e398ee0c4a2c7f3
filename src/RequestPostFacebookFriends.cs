using System.Collections.Generic;

/// <summary>
/// Stores the player's Facebook friends (their Facebook user ids) on the server.
/// </summary>
public class RequestPostFacebookFriends : RequestBase<PostFacebookFriendsResponse> {
	public RequestPostFacebookFriends(List<string> friends)
		: base(HttpRequestType.POST, "/facebook/friends", new { friends = friends }) {
	}
}
