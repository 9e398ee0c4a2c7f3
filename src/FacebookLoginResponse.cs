using SYRIVO.GameShared;

/// <summary>
/// Answer to RequestFacebookLogin: playerData is set when the Facebook account belongs to another
/// player.
/// </summary>
public class FacebookLoginResponse : ResponseBase {
	public PlayerData playerData;
}
