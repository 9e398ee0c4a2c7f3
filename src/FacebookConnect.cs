/*
 * Wraps the Facebook SDK for the game. A coroutine initializes the SDK, and login asks for read
 * permissions. On success it stores the user ID and token on the current account, fetches the
 * user's name and profile picture, and links the account to the game server and to the player's
 * network credentials. Most SDK calls are asynchronous, so results arrive in callbacks that fill
 * m_ownName, write files or caches, and fire GameProgress events for the UI. Every login or logout
 * step writes an analytics event by calling Event, AddParameter and Write in that order. A name
 * fetch made while the game client is logged in goes on to upload the friend list and then fetch
 * the server's friends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using SYRIVO.GameShared;
using Rcs;

public class FacebookConnect : SingletonBehaviour<FacebookConnect>
{
    /// <summary>
    /// Display name from the last successful name fetch. It stays empty until OwnNameCallback fills
    /// it, and Logout does not clear it.
    /// </summary>
    private string m_ownName = string.Empty;
    /// <summary>
    /// Releases the wait loop in Initialize. Each Initialize call resets it to false, and
    /// Initialize or InitCallback sets it to true.
    /// </summary>
    private bool m_finished = false;

    /// <summary>
    /// Coroutine that waits until the SDK is ready. If the SDK is already initialized, it calls
    /// ActivateApp and ends without yielding a frame. Otherwise it yields each frame until
    /// InitCallback runs. Callers should yield on it before making other FB calls.
    /// </summary>
    public IEnumerator Initialize()
    {
        m_finished = false;
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback);
        }
        else
        {
            FB.ActivateApp();
            m_finished = true;
        }

        // InitCallback sets the flag on both success and failure, so the loop ends either way.
        // Callers can't learn the outcome from the coroutine and must check FB.IsInitialized.
        while (!m_finished)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            m_finished = true;
        }
        else
        {
            // On failure the player sees an error popup, but m_finished is still set so Initialize
            // stops waiting.
            PopupFactory.Instance.ShowFacebookErrorPopup();
            Logging.Log("Failed to Initialize the Facebook SDK");
            m_finished = true;
        }
    }

    /// <summary>
    /// Does nothing unless a Facebook session exists. The picture uses the FBUID saved on the
    /// current account, which LoginCallback sets, not the live token's user ID.
    /// </summary>
    public void RefreshAllOwnData()
    {
        if (FB.IsLoggedIn)
        {
            FetchOwnName();
            FetchAndSaveProfilePicture(GameProgress.Instance.GetCurrentAccount().FBUID);
        }
    }

    public string GetOwnName()
    {
        return m_ownName;
    }

    public void FetchOwnName()
    {
        // Graph request for only the name field; OwnNameCallback receives the reply.
        FB.API("me?fields=name", HttpMethod.GET, OwnNameCallback);
    }

    private void OwnNameCallback(IGraphResult result)
    {
        // If the result does not generate an error we update the UI
        if (string.IsNullOrEmpty(result.Error))
        {
            IDictionary<string, object> resultDictionary = result.ResultDictionary;
            m_ownName = resultDictionary["name"].ToString();
            // Listeners of OnFBOwnNameUpdated read the new value through GetOwnName.
            GameProgress.OnFBOwnNameUpdated.Invoke();
            // The friend-list sync starts here only when the game client is also logged in, so it
            // needs both a Facebook session and a server session.
            if (GameClient.Instance.IsLoggedIn)
            {
                UpdateFacebookFriendList();
            }
        }
    }

    /// <summary>
    /// Requests a 160x160 picture for any Facebook user id. The lambda captures the id so the
    /// callback knows which file to write and which id to report.
    /// </summary>
    public void FetchAndSaveProfilePicture(string id)
    {
        FB.API("/" + id + "/picture?width=160&height=160", HttpMethod.GET, result =>
        {
            ProfilePictureCallback(result, id);
        });
    }

    private void ProfilePictureCallback(IGraphResult result, string id)
    {
        // If the result does not generate an error we update the UI
        if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
        {
            // The picture is cached on disk under a name derived from the id. The id plus a fixed
            // suffix is hashed with Animator.StringToHash to an int, and the file is that int plus
            // ".png" in the JsonUtil.LocalFullname location. Code that reads the file must compute
            // the same hash. The int can be negative, giving names like "-123.png".
            byte[] data = result.Texture.EncodeToPNG();
            int nameHash = Animator.StringToHash(id + "fd&#GD8");
            string path = JsonUtil.LocalFullname(nameHash + ".png");
            // Overwrites any earlier picture for the same id. OnFBProfilePictureUpdated fires only
            // after the write.
            File.WriteAllBytes(path, data);
            GameProgress.OnFBProfilePictureUpdated.Invoke(id);
        }
        else
        {
            Logging.Log("Failed to get profile picture for id: " + id + " error: " + result.Error);
        }
    }


    /// <summary>
    /// Writes the analytics event before signing out, then notifies listeners through
    /// OnFBStatusChanged. The saved FBUID, m_ownName and the cached picture are left unchanged.
    /// </summary>
    public void Logout()
    {
        Analytics.Instance.Event(AnalyticsEventType.SOCIAL_FACEBOOK_ACTION);
        Analytics.Instance.AddParameter("source", FacebookHandler.Instance.AnalyticsLatestSource);
        Analytics.Instance.AddParameter("step_id", "logout");
        Analytics.Instance.AddParameter("error_code",string.Empty);
        Analytics.Instance.Write();
        FB.LogOut();
        GameProgress.OnFBStatusChanged.Invoke();
    }

    public void Login()
    {
        Analytics.Instance.Event(AnalyticsEventType.SOCIAL_FACEBOOK_ACTION);
        Analytics.Instance.AddParameter("source", FacebookHandler.Instance.AnalyticsLatestSource);
        Analytics.Instance.AddParameter("step_id", "login");
        Analytics.Instance.AddParameter("error_code", string.Empty);
        Analytics.Instance.Write();

        // Among these permissions, user_friends is the one that lets the me/friends request in
        // UpdateFacebookFriendList return friends.
        List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(permissions, LoginCallback);
    }

    /// <summary>
    /// Success is judged by FB.IsLoggedIn, the SDK's session state after the dialog, not by fields
    /// of the result.
    /// </summary>
    private void LoginCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            AccessToken accessToken = AccessToken.CurrentAccessToken;
            Logging.Log("FB User ID: " + accessToken.UserId);
            string permissions = "FB permissions: ";
            foreach (string perm in accessToken.Permissions)
            {
                permissions += perm + ", ";
            }
            Logging.Log(permissions);
            // The user ID and token are saved before the name and picture fetches, so a later
            // RefreshAllOwnData reads the same FBUID.
            GameProgress.Instance.GetCurrentAccount().FBUID = accessToken.UserId;
            GameClient.Instance.FacebookAccessToken = accessToken.TokenString;
            GameProgress.Instance.SaveSettings();
            FetchOwnName();
            FetchAndSaveProfilePicture(accessToken.UserId);
            GameProgress.OnFBStatusChanged.Invoke();
            Analytics.Instance.Event(AnalyticsEventType.SOCIAL_FACEBOOK_ACTION);
            Analytics.Instance.AddParameter("source", FacebookHandler.Instance.AnalyticsLatestSource);
            Analytics.Instance.AddParameter("step_id", "login_success");
            Analytics.Instance.AddParameter("error_code", string.Empty);
            Analytics.Instance.Write();
            // With a live game-server session, the token goes to the server first, and the network
            // link is made only if the server reports no other account owns this Facebook user.
            // Without a server session, the link is made at once.
            if (GameClient.Instance.IsLoggedIn)
            {
                RequestFacebookLogin req = new RequestFacebookLogin(accessToken.TokenString, false);
                GameClient.Instance.Submit<FacebookLoginResponse>(this.gameObject, req, (error, response) =>
                {
                    if (error == GameRequestError.None)
                    {
                        // A non-null playerData means the server found another account. Only the
                        // conflict popup is shown, and ConnectFBToHatch is not called on this
                        // path.
                        if (req.Response != null && req.Response.playerData != null)
                        {
                            // Facebook is connected to other account
                            PopupFactory.Instance.ShowFacebookAccountConflictPopup(req.Response.playerData);
                        }
                        else
                        {
                            // Facebook is connected to this or new account
                            if (GameProgress.Current != null && !GameProgress.Current.FacebookLoginRewardGiven)
                            {
                                // The sign-up event, reward and popup run only when
                                // GameProgress.Current is non-null and its
                                // FacebookLoginRewardGiven is false. ConnectFBToHatch runs in both
                                // cases.
                                BTAdjust.SendEvent(BTAdjust.CODE_FACEBOOK_SIGN_UP);
                                Economy.Engine.Rewards.ClaimFacebookLoginRewards();
                                PopupFactory.Instance.ShowConnectedToFacebookPopup();
                            }
                            Logging.Log("Logging in with FB for the first time while in game");
                            ConnectFBToHatch();
                        }
                    }
                    else
                    {
                        Debug.LogError("Failed when sending Facebook login to server: " + error);
                    }
                }, 25f);
            }
            else
            {
                // Facebook is connected to this or new account
                ConnectFBToHatch();
            }

        }
        else
        {
            // The three failure cases are told apart in order: an error string wins over
            // Cancelled, and a result with neither falls to the last branch, reported as
            // "no_error_code". All three show the same error popup.
            if (!string.IsNullOrEmpty(result.Error))
            {
                // Failure
                PopupFactory.Instance.ShowFacebookErrorPopup();
                Debug.LogWarning("FB login Error: " + result.Error + ", raw: " + result.RawResult);

                Analytics.Instance.Event(AnalyticsEventType.SOCIAL_FACEBOOK_ACTION);
                Analytics.Instance.AddParameter("source", FacebookHandler.Instance.AnalyticsLatestSource);
                Analytics.Instance.AddParameter("step_id", "login_failure");
                Analytics.Instance.AddParameter("error_code", result.Error);
                Analytics.Instance.Write();
            }
            else if (result.Cancelled)
            {
                // Cancel
                PopupFactory.Instance.ShowFacebookErrorPopup();
                Debug.LogWarning("FB login Cancelled: " + result.Error + ", raw: " + result.RawResult);

                Analytics.Instance.Event(AnalyticsEventType.SOCIAL_FACEBOOK_ACTION);
                Analytics.Instance.AddParameter("source", FacebookHandler.Instance.AnalyticsLatestSource);
                Analytics.Instance.AddParameter("step_id", "login_cancelled");
                Analytics.Instance.AddParameter("error_code", string.Empty);
                Analytics.Instance.Write();
            }
            else
            {
                // Succes, but not logging in?
                PopupFactory.Instance.ShowFacebookErrorPopup();
                Debug.LogWarning("FB login Success: " + result.Error + ", raw: " + result.RawResult);

                Analytics.Instance.Event(AnalyticsEventType.SOCIAL_FACEBOOK_ACTION);
                Analytics.Instance.AddParameter("source", FacebookHandler.Instance.AnalyticsLatestSource);
                Analytics.Instance.AddParameter("step_id", "login_failure");
                Analytics.Instance.AddParameter("error_code", "no_error_code");
                Analytics.Instance.Write();
            }
        }
    }

    public string GetBeaconCredentialToken()
    {
        // Builds network credentials from the current access token and returns their string form.
        // AccessToken.CurrentAccessToken is dereferenced directly, so a token must exist, as it
        // does after a successful login.
        return FacebookNetworkCredentialsBuilder.Create(AccessToken.CurrentAccessToken.TokenString).GetCredentials();
    }

    /// <summary>
    /// Links the Facebook token to the player's network credentials. A null owner from
    /// GetFacebookNetworkProviderToken means no Facebook network is attached yet, so one is added.
    /// Otherwise the stored owner is compared with the current user and the result is only logged.
    /// </summary>
    public void ConnectFBToHatch()
    {
        string ownerUID = GameClient.Instance.GetFacebookNetworkProviderToken();
        NetworkCredentials credentials = FacebookNetworkCredentialsBuilder.Create(AccessToken.CurrentAccessToken.TokenString);

        if (ownerUID == null)
        {
            GameClient.Instance.HatchSession.GetCurrentPlayer().AddNetwork(credentials, delegate
            {
                Logging.Log("Beacon add network credentials success!");
            },
            delegate (Rcs.Player.ErrorCode err)
            {
                Logging.Log("Beacon add network credentials failure, error: " + err.ToString());
                // When adding the network fails, the credential string is saved on the account
                // before the main scene is reloaded.
                GameProgress.Instance.GetCurrentAccount().BeaconFBToken = Instance.GetBeaconCredentialToken();
                GameProgress.Instance.SaveSettings();
                GameProgress.Instance.ReloadMainScene();
            });
        }
        else
        {
            string FBToken = credentials.GetCredentials();
            // Beacon only allows you to connect to one account per device, so if you are trying to connect to another account here it is an error
            // Either you never logged off or you clear data when switching FB accounts... neither is allowed!
            if (AccessToken.CurrentAccessToken.UserId.Equals(ownerUID))
            {
                Logging.Log("Relogging in with Facebook that has already credentials set to Beacon");
            }
            else
            {
                Debug.LogError("Trying to log into facebook with different account that was used previously");
            }
        }
        
    }

    public void UpdateFacebookFriendList()
    {
        // Asks the Graph API for the user's friends. OwnFriendsCallback parses RawResult with
        // MiniJSON rather than using ResultDictionary.
        FB.API("me/friends", HttpMethod.GET, OwnFriendsCallback);
    }


    private void OwnFriendsCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            // The reply's "data" array holds one object per friend. Only each "id" is kept, in
            // reply order.
            List<object> data = (List<object>)dict["data"];

            List<string> friends = new List<string>();
            foreach (Dictionary<string, object> friend in data)
            {
                friends.Add((string)friend["id"]);
            }

            // With zero friends nothing is posted, but the cache is still replaced with the empty
            // list below.
            if (friends.Count > 0)
            {
                // The list is posted only when no list is cached or the count differs. For
                // example, with 5 cached ids and 5 new ids where one friend was swapped, nothing
                // is posted.
                if (FacebookHandler.Instance.Cache.FriendList == null || FacebookHandler.Instance.Cache.FriendList.Count != friends.Count)
                {
                    RequestPostFacebookFriends req = new RequestPostFacebookFriends(friends);
                    GameClient.Instance.Submit<PostFacebookFriendsResponse>(this.gameObject, req, (error, response) =>
                    {
                        if (error == GameRequestError.None)
                        {
                            // After a successful post, the server's friend list is requested
                            // through GetServerFacebookFriends.
                            GetServerFacebookFriends();
                        }
                        else
                        {
                            Debug.LogError("Failed when sending Facebook friend list to server");
                            // The list was not posted: an empty cache makes the next fetch post it.
                            FacebookHandler.Instance.Cache.FriendList = new List<string>();
                            FacebookHandler.Instance.SaveCache();
                        }
                    }, 25f);
                }
            }
            // The cache is replaced before the server reply arrives; a failed post empties it
            // again, so the next fetch posts the list.
            FacebookHandler.Instance.Cache.FriendList = friends;
            FacebookHandler.Instance.SaveCache();
        }
        else
        {
            Logging.Log("Failed to get friend list: " + result.Error);
        }
    }

    public void GetServerFacebookFriends()
    {
        RequestGetFacebookFriends req = new RequestGetFacebookFriends();
        // The response is not read here; only a failure is logged.
        GameClient.Instance.Submit<GetFacebookFriendsResponse>(this.gameObject, req, (error, response) =>
        {
            if (error == GameRequestError.None)
            {
            }
            else
            {
                Debug.LogError("Failed when getting Facebook friend list from server");
            }
        }, 25f);
    }

    /// <summary>
    /// Returns the live token's user ID, or null without a Facebook session. It can differ from the
    /// FBUID saved on the account.
    /// </summary>
    public string GetUserId()
    {
        if (FB.IsLoggedIn)
        {
            AccessToken accessToken = AccessToken.CurrentAccessToken;
            return accessToken.UserId;
        }
        else
        {
            return null;
        }
    }
}
