/// <summary>
/// Answer to RequestPostFacebookFriends; only its outcome is read.
/// </summary>
public class PostFacebookFriendsResponse : ResponseBase {
}
