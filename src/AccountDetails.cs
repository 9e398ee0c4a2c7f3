/// <summary>
/// Sign-in details kept for one game server: the server's user id, the Facebook user id, the
/// identity service's refresh token, and a Facebook credential to sign in with once.
/// </summary>
public class AccountDetails {
	public string UID;
	public string FBUID;
	public string RefreshToken;
	public string BeaconFBToken;
}
