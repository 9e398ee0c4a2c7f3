/// <summary>
/// Links the Facebook account of the access token to this player. Unless force is set, an account
/// that belongs to another player is not taken over and the answer carries that player's data.
/// </summary>
public class RequestFacebookLogin : RequestBase<FacebookLoginResponse> {
	public RequestFacebookLogin(string accessToken, bool force)
		: base(HttpRequestType.POST, "/facebook/login", new { accessToken = accessToken, force = force }) {
	}
}
