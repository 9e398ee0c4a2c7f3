/// <summary>
/// Answer to RequestGetFacebookFriends; only its outcome is read.
/// </summary>
public class GetFacebookFriendsResponse : ResponseBase {
}
