/*
 * Connects the game to its backend in two layers: an Rcs identity session ("Hatch") and HTTP
 * requests to the game server. HatchLogin creates the session and signs in with a stored Facebook
 * token, a stored refresh token, or a new player. CoLogin then sends the init request with the
 * session's access token and records the user id, server version, player data and server time.
 * Later requests go through Submit or Run into StartRequest, which adds headers, enforces a
 * timeout and hands finished replies to HandleCompletedRequest for decoding and checking.
 * m_sessionToken, m_userId and m_lastResponseUserId are the login state that these steps share.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using SYRIVO.GameShared;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityToolbag;
using Rcs;
using Application = UnityEngine.Application;

public class GameClient : SingletonBehaviour<GameClient> {

	/// <summary>
	/// Seconds of real time a request may run before StartRequest gives up with TimeoutError. It is
	/// the default for Submit, Run and CoRequest, and CoLogin uses it for the init request.
	/// </summary>
	private const float cTimeOut = 25f;

	[SerializeField]
	private bool m_showDebugLogInEditor = false;

	[SerializeField]
	private bool m_useLocalhostServerForDev = false;

	/// <summary>
	/// True only in the editor with the inspector flag set, so builds never log request bodies,
	/// responses or tokens.
	/// </summary>
	private bool ShowDebugLog {
		get {
			return Application.isEditor && m_showDebugLogInEditor;
		}
	}

	/// <summary>
	/// The LocalServer setting overrides the server type. An undefined type logs an error and falls
	/// back to the production URL.
	/// </summary>
	public string GameServerUrl {
		get {
			if (SingletonBehaviour<EnvironmentSettings>.Instance.LocalServer) {
				return "http://localhost:8082";
			}

			switch(SingletonPersistentBehaviour<GameProgress>.Instance.Server){
				case ServerType.Staging:
					return "https://stage.game-server.example";
				case ServerType.Development:
					return "https://dev.game-server.example";
				case ServerType.Production:
					return "https://prod.game-server.example";
				default:
					Debug.LogError("Not defined server type!");
					return "https://prod.game-server.example";
			}
		}
	}

	/// <summary>
	/// Takes only the Hours part of the offset, so minutes are dropped: UTC+5:30 gives 5 and
	/// UTC-3:30 gives -3.
	/// </summary>
	public static int LocalTimeZoneOffset {
		get {
			return TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).Hours;
		}
	}

	private string m_sessionToken;

	public string FacebookAccessToken;

	/// <summary>
	/// Read-only here. It is written by CoLogin, by a response's st field, cleared by a 403 reply,
	/// and emptied by Logout or ResetSession.
	/// </summary>
	public string SessionToken {
		get {
			return this.m_sessionToken;
		}
	}

	/// <summary>
	/// Holds the uid from the last response with code 0. CoLogin copies it into m_userId after a
	/// successful init request.
	/// </summary>
	private string m_lastResponseUserId = null;
	private string m_userId = null;
	public string UserId {
		get {
			return m_userId;
		}
	}

	public string ServerVersion {
		get;
		private set;
	}

	/// <summary>
	/// Null and empty both count as logged out, so Logout (empty), ResetSession (null) and a 403
	/// reply all make Submit refuse requests.
	/// </summary>
	public bool IsLoggedIn {
		get {
			return !String.IsNullOrEmpty(m_sessionToken);
		}
	}

    public Rcs.Session HatchSession { get; private set; } 

    public string GetHatchAccountId()
    {
        if (HatchSession == null) return "<not connected>"; // the session has not been set up yet (we're not connected to Hatch)

        return HatchSession.GetAccountId();
    }

    /// <summary>
    /// Initializes the SDK and replaces HatchSession with a new session object. HatchLogin calls
    /// this first, and the other Hatch methods need it to have run.
    /// </summary>
    public void SetupHatchParameters()
    {
        Rcs.RCSSDK.Initialize("Cytavik", "BusinessTime"); // NOTE: Operation and project names must be same as in configuration files

        Rcs.IdentitySessionParameters parameters = SetupSessionParameters();
        HatchSession = new Rcs.Session(parameters);
    }

    /// <summary>
    /// Credentials come from the first flag that matches; if none is set, ClientId and ClientSecret
    /// keep their defaults. ServerUrl is the same production value for every server type.
    /// </summary>
    public Rcs.IdentitySessionParameters SetupSessionParameters()
    {
        Rcs.IdentitySessionParameters parameters = new Rcs.IdentitySessionParameters();

        if(SingletonPersistentBehaviour<GameProgress>.Instance.IsDevelopment) {
            parameters.ClientId = "<dev-client-id>";
            parameters.ClientSecret = "<dev-client-secret>";
        } else if(SingletonPersistentBehaviour<GameProgress>.Instance.IsStaging) {
            parameters.ClientId = "<staging-client-id>";
            parameters.ClientSecret = "<staging-client-secret>";
        } else if(SingletonPersistentBehaviour<GameProgress>.Instance.IsProduction) {
            parameters.ClientId = "<production-client-id>";
            parameters.ClientSecret = "<production-client-secret>";
        }
	        
		parameters.ClientVersion = Application.version;
		parameters.ServerUrl = Rcs.Application.ServerProduction;
		parameters.DistributionChannel = SingletonPersistentBehaviour<BuildInfo>.Instance.Data.distributionChannel;
		return parameters;
    }

    /// <summary>
    /// Works in a temporary session, separate from HatchSession. It logs in with the given Facebook
    /// token, removes the Facebook network from the player that token belongs to, and disposes the
    /// session on every path.
    /// </summary>
    public void MoveHatchFBConnection(string facebookToken) {

        Rcs.IdentitySessionParameters parameters = SetupSessionParameters();
        Rcs.Session newSession = new Rcs.Session (parameters);

        newSession.Login(
            Rcs.FacebookNetworkCredentialsBuilder.Create(facebookToken),
            () => {
                Logging.Log ("MoveHatchFBConnection: Logged in to Hatch: " + newSession.GetAccountId());

                newSession.GetCurrentPlayer().RemoveNetwork(Rcs.NetworkProvider.ProviderFacebook,
                    () => {
                        Logging.Log ("MoveHatchFBConnection: Removed FB connection");
                        newSession.Dispose ();
                        // This runs only after the removal succeeds, so the Facebook link is asked
                        // for again only once the old account has let go of it.
                        SingletonBehaviour<FacebookConnect>.Instance.ConnectFBToHatch();
                    },
                    (Rcs.Player.ErrorCode err) => {
                        Logging.Log("MoveHatchFBConnection: FB removal failed");
                        newSession.Dispose ();
                    }
                    );

            },
            (Rcs.Session.ErrorCode err) => {
                Debug.LogError("MoveHatchFBConnection: Failed to log in to Hatch : " + err);
                newSession.Dispose ();
            }
        );
    }

    /// <summary>
    /// Releases the SDK session when this singleton is destroyed. Setting it to null makes
    /// GetHatchAccountId return its placeholder.
    /// </summary>
    void OnDestroy() {
        if (HatchSession != null) {
            HatchSession.Dispose ();
            HatchSession = null;
        }
    }

	/// <summary>
	/// Both events start with an empty delegate, so they can be raised without a null check.
	/// OnRequest receives the final error code of every request StartRequest finishes.
	/// </summary>
	public static event Action<GameRequestError> OnRequest = delegate {};
	public static event Action OnLongrunningRequest = delegate {};


	/// <summary>
	/// If not logged in, the handler runs at once with the request's unfilled Response and
	/// NotLoggedInError. Otherwise OnLongrunningRequest fires immediately and the handler runs
	/// later from CoRequest.
	/// </summary>
	public void Submit<T>(GameObject caller, RequestBase<T> request, Action<GameRequestError,T> handler, float timeout = cTimeOut){
		if (!this.IsLoggedIn) {
			Debug.LogWarning ("Not logged in while trying to submit a request from " + caller.name);
			handler (GameRequestError.NotLoggedInError, request.Response);
		} else {
			OnLongrunningRequest();
			StartCoroutine (CoRequest<RequestBase<T>,T> (caller, request, handler, timeout));
		}
	}

	/// <summary>
	/// Skips the IsLoggedIn check that Submit does. It lets a caller's coroutine wait until the
	/// handler has run.
	/// </summary>
	public IEnumerator Run<T>(GameObject caller, RequestBase<T> request, Action<GameRequestError,T> handler, float timeout = cTimeOut) where T:ResponseBase{
		yield return StartCoroutine (CoRequest<RequestBase<T>,T>(caller, request, handler, timeout));
	}

	/// <summary>
	/// Empty strings instead of null; IsLoggedIn treats both the same.
	/// </summary>
	public void Logout(){
		m_userId = string.Empty;
		m_sessionToken = string.Empty;
		m_lastResponseUserId = string.Empty;
	}


    /// <summary>
    /// The caller's callback gets the outcome from the chosen branch. This coroutine then polls
    /// each frame until that branch signals completion and saves settings, so stored tokens persist
    /// whether sign-in succeeded or not.
    /// </summary>
    public IEnumerator HatchLogin(Action<bool> callback) {

        SetupHatchParameters();

        bool finished = false;
		float startTime = Time.realtimeSinceStartup;

        string refreshToken = SingletonPersistentBehaviour<GameProgress>.Instance.GetCurrentAccount().RefreshToken;
        string beaconFBToken = SingletonPersistentBehaviour<GameProgress>.Instance.GetCurrentAccount().BeaconFBToken;

        // Priority: a pending Facebook token first, then a stored refresh token, and only with
        // neither does it register a new player.
        if (!string.IsNullOrEmpty (beaconFBToken)) {
            LoginAsExistingFacebookPlayer(beaconFBToken, callback, () => {
                finished = true;
            });
        } else if (!string.IsNullOrEmpty (refreshToken)) {
            Logging.Log("Hatch: Restore old session with stored refresh token");
            HatchSession.Restore (refreshToken,
                () => {
                // Refresh token got us where we want
                    finished = SessionRestoreSuccess(callback);
                    switch(SingletonPersistentBehaviour<GameProgress>.Instance.Server){
                        case ServerType.Development:
                            SingletonPersistentBehaviour<GameProgress>.Instance.Settings.DevAccount.RefreshToken = HatchSession.GetRefreshToken();
                            break;
                        case ServerType.Staging:
                            SingletonPersistentBehaviour<GameProgress>.Instance.Settings.StagingAccount.RefreshToken = HatchSession.GetRefreshToken();
                            break;
                        case ServerType.Production:
                            SingletonPersistentBehaviour<GameProgress>.Instance.Settings.ProductionAccount.RefreshToken = HatchSession.GetRefreshToken();
                            break;
                    }

                    //list networks
                    Rcs.Player currentPlayer = HatchSession.GetCurrentPlayer();
                    foreach (KeyValuePair<Rcs.NetworkProvider, string> kvp in currentPlayer.GetNetworks()) {
                        Logging.Log ("NetworkProvider: " + kvp.Key + " - " + kvp.Value);
                    }
                },
                (Rcs.Session.ErrorCode errorCode) => {
                    finished = SessionRestoreFailure(callback, errorCode);
                });
        } else {
            LoginNewHatchPlayer(callback,() => {
                finished = true;
            });
        }

        // Nothing here times out. The loop ends only when a success or failure delegate sets
        // finished.
        while (finished == false) {
            yield return new WaitForEndOfFrame ();
        }

        // No player when the sign-in failed.
        Rcs.Player plr = HatchSession.GetCurrentPlayer ();
        string playerId = plr != null ? plr.GetPlayerId () : null;

        if (ShowDebugLog) {
            Logging.Log("Hatch accesstoken: " + HatchSession.GetAccessTokenString());
            Logging.Log("Hatch ID: " + HatchSession.GetAccountId());
        }

        SingletonPersistentBehaviour<GameProgress>.Instance.SaveSettings ();
    }

    /// <summary>
    /// Needs HatchSession set up. It returns the value stored for the network whose enum name is
    /// ProviderFacebook, or null when there is no player or no such network.
    /// </summary>
    public string GetFacebookNetworkProviderToken() {
        Rcs.Player plr = HatchSession.GetCurrentPlayer();

        if (plr == null) return null;

        foreach(KeyValuePair<Rcs.NetworkProvider, string> kvp in plr.GetNetworks()){

            if(kvp.Key.ToString() == "ProviderFacebook")
            {
                return kvp.Value;
            }
        }
        return null;
    }
    
    /// <summary>
    /// On success the new refresh token is stored per server type before onCompleteCallback, so
    /// HatchLogin's save includes it. Both outcomes call callback and then onCompleteCallback.
    /// </summary>
    void LoginNewHatchPlayer(Action<bool> callback, Action onCompleteCallback) {
        Logging.Log ("Hatch: Login new player");
        HatchSession.RegisterPlayer(
            delegate {
                Debug.LogWarning("Logged in to Hatch as a new player");
                callback(true);

                switch(SingletonPersistentBehaviour<GameProgress>.Instance.Server){
                    case ServerType.Development:
                        SingletonPersistentBehaviour<GameProgress>.Instance.Settings.DevAccount.RefreshToken = HatchSession.GetRefreshToken();
                        break;
                    case ServerType.Staging:
                        SingletonPersistentBehaviour<GameProgress>.Instance.Settings.StagingAccount.RefreshToken = HatchSession.GetRefreshToken();
                        break;
                    case ServerType.Production:
                        SingletonPersistentBehaviour<GameProgress>.Instance.Settings.ProductionAccount.RefreshToken = HatchSession.GetRefreshToken();
                        break;
                }

                onCompleteCallback();
            },
            delegate(Rcs.Session.ErrorCode err) {
                Debug.LogWarning("Failed to login to Hatch as a new user: " + err);
                callback(false);
                onCompleteCallback();
            }
        );
    }

    public void LoginAsExistingFacebookPlayer(string facebookToken, Action<bool> callback, Action onCompleteCallback) {
        Logging.Log ("Hatch, Login as existing player using Facebook credentials");
        HatchSession.Login(
            Rcs.FacebookNetworkCredentialsBuilder.Create(facebookToken),
            delegate {
                Logging.Log("Logged in to Hatch as old Facebook player");
                // The refresh token is saved before callback runs, so the next HatchLogin can
                // restore this account.
                SingletonPersistentBehaviour<GameProgress>.Instance.GetCurrentAccount().RefreshToken = HatchSession.GetRefreshToken();
                callback(true);
                onCompleteCallback();
                // Cleared on both outcomes, so a later HatchLogin falls through to the
                // refresh-token or new-player branch instead of retrying Facebook.
                SingletonPersistentBehaviour<GameProgress>.Instance.GetCurrentAccount().BeaconFBToken = null;
            },

            delegate(Rcs.Session.ErrorCode err) {
                Debug.LogError("Failed to log in to Hatch as old Facebook player: " + err);
            
                callback(false);
                onCompleteCallback();
           
                SingletonPersistentBehaviour<GameProgress>.Instance.GetCurrentAccount().BeaconFBToken = null;
            }
        );
    }

    /// <summary>
    /// Always returns true so the caller can set its finished flag in one step.
    /// </summary>
    private static bool SessionRestoreFailure(Action<bool> callback, Rcs.Session.ErrorCode errorCode) {
        Debug.LogWarning("Failed to restore Hatch user session: " + errorCode);

        callback(false);
        return true;
    }

    private static bool SessionRestoreSuccess(Action<bool> callback) {
        callback(true);
        return true;
    }

	public IEnumerator CoLogin(Action<bool> callback){
		//Get try to get other informations (uid) to help login.
		string uid = SingletonPersistentBehaviour<GameProgress>.Instance.GetCurrentAccount().UID;
		// Sets the user id and session token from the stored UID first. That makes IsLoggedIn
		// true, so StartRequest adds the uid header to the init request.
		if(!string.IsNullOrEmpty(uid)){
			m_userId = uid;
			m_lastResponseUserId = uid;

			//Set account index,session token(session token was added to header in every reqest) as some specific user id temporily.
			m_sessionToken = uid;
		}


		// Needs HatchSession signed in, because the access token goes into the request body and
		// the header.
		RequestInit reqInit = new RequestInit(HatchSession.GetAccessTokenString());

		OnLongrunningRequest();
		yield return StartCoroutine (StartRequest<LoginResponse> (reqInit, cTimeOut));

		// On success the session token is set to the user id. This overwrites any st value
		// HandleCompletedRequest took from the reply.
		if (reqInit.ErrorCode == GameRequestError.NoError) {
			m_userId = m_lastResponseUserId;
			m_sessionToken = m_userId;
			m_lastResponseUserId = m_userId;

			ServerVersion = reqInit.Response.serverVersion;
			// The stored UID is written only when empty, so an existing value is kept even if the
			// server returned another uid.
			if (String.IsNullOrEmpty(SingletonPersistentBehaviour<GameProgress>.Instance.GetCurrentAccount().UID)) {
				SingletonPersistentBehaviour<GameProgress>.Instance.GetCurrentAccount().UID = m_userId;
			}
			SingletonPersistentBehaviour<GameProgress>.Instance.ServerPlayerData = reqInit.Response.state.playerData;
			SingletonPersistentBehaviour<GameData>.Instance.Data.PvPEvents = reqInit.Response.PVPEvents;

			SingletonPersistentBehaviour<GameProgress>.Instance.SetServerTime(reqInit.Response.epochMilliseconds);

			// A missing PvP list becomes empty, so later code can iterate it without a null check.
			if (SingletonPersistentBehaviour<GameData>.Instance.Data.PvPEvents == null) {
				SingletonPersistentBehaviour<GameData>.Instance.Data.PvPEvents = new List<SYRIVO.GameShared.PvPEvent> ();
			}
			callback (true);

        } else {
			//log in failed
			//dialog will kick in and kill all this
            if(SingletonBehaviour<EnvironmentSettings>.Instance.ServerAuthority){
                // Only with ServerAuthority does a failure show the error dialog. Otherwise the
                // caller just gets false and carries on offline.
                LoginFailure(callback, reqInit.ErrorMessage);
            }else{
                //offline mode
                callback (false);
            }
		}
			
	}

	/// <summary>
	/// Clearing ServerSelected and saving means server selection is offered again on the next
	/// start.
	/// </summary>
	private static void LoginFailure(Action<bool> callback, string message){
        SingletonPersistentBehaviour<PopupFactory>.Instance.ShowServerErrorDialog(message);
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.ServerSelected = false;
		SingletonPersistentBehaviour<GameProgress>.Instance.SaveSettings();
		callback (false);
	}

	private IEnumerator CoRequest<N, K>(GameObject caller, N req, Action<GameRequestError, K> handler, float timeOut = cTimeOut) where N:RequestBase<K>{
		yield return StartCoroutine (StartRequest<K> (req, timeOut));
		// A destroyed GameObject compares false here, so the handler is skipped for callers
		// removed while the request ran.
		if (caller) {
			handler (req.ErrorCode, req.Response);
		}
	}

	/// <summary>
	/// Builds the WWW request and waits for it, either finishing the request through
	/// HandleCompletedRequest or marking it TimeoutError. Either way it then raises OnRequest with
	/// the final error code.
	/// </summary>
	private IEnumerator StartRequest<T>(RequestBase<T> cliRequest, float timeOut) {

		if (ShowDebugLog) {
			if (cliRequest.Type == HttpRequestType.POST) {
				Logging.Log ("Start PostRequest with uid: " + m_userId + ": " + cliRequest.Url + " \n" + Encoding.UTF8.GetString (cliRequest.PostData));
			} else {
				Logging.Log ("Start GetRequest with uid " + m_userId + ": " + cliRequest.Url);
			}
		}
		
		Dictionary<string, string> headers = new Dictionary<string, string> ();
        // The access token is sent on every request; the uid header is added only while logged in.
        headers.Add("clientAccessToken", HatchSession.GetAccessTokenString());
		if (IsLoggedIn) {
			headers.Add ("uid", m_userId);
		}

		WWW req;
		if (cliRequest.Type == HttpRequestType.POST) {
			headers.Add ("Content-Type", string.Empty);
			req = new WWW (cliRequest.Url, cliRequest.PostData, headers);
		} else {
			req = new WWW (cliRequest.Url, null, headers);
		}

		using (req) {
			float startTime = Time.realtimeSinceStartup;
			bool isLongrunningHandled = false;
			// Polls once per frame against real time, so a paused timeScale does not stretch the
			// timeout.
			while (!req.isDone && (Time.realtimeSinceStartup - startTime < timeOut)) {
				yield return null;
				// OnLongrunningRequest fires at most once per request, after 3 seconds.
				if (!isLongrunningHandled && (Time.realtimeSinceStartup - startTime) > 3f) {
					isLongrunningHandled = true;
					OnLongrunningRequest ();
				}
			}
			if (req.isDone) {
				yield return HandleCompletedRequest (cliRequest, req);
			} else {
				Debug.LogWarning ("Timeout error. url=" + req.url);
				cliRequest.SetErrorCode (GameRequestError.TimeoutError, "Timeout");
			}
		}

		OnRequest (cliRequest.ErrorCode);
	}

	/// <summary>
	/// Runs the JSON decode through a Future. OnComplete passes the holder on success and null on
	/// failure, so the caller always gets exactly one callback.
	/// </summary>
	private void DecodeResponse<T>(RequestBase<T> cliRequest, WWW req, Action<ResponseHolder<T>> callback) {
		var dataHolder = new Future<ResponseHolder<T>> ();

		string strResp = System.Text.Encoding.UTF8.GetString (req.bytes);
		if (ShowDebugLog) {
			Logging.Log ("Server response:\n" + strResp);
		}
		
		dataHolder.OnComplete (delegate(IFuture<ResponseHolder<T>> f) {
			if(f.state == FutureState.Success) {
				//NOTE I tried to call the callback within the future.process thread but the object and scene was being destroyed by then
				callback(dataHolder.value);
			}else {
				callback(null);
			}
		});	
		
		dataHolder.Process(()=>{ 
			return SYRIVO.GameShared.JsonUtil.Decode<ResponseHolder<T>> (strResp);
		});
		
	}

	/// <summary>
	/// A reply with no HTTP error is decoded and checked. A decoded reply with code 0 fills the
	/// request's data; any other code, a failed decode or an HTTP error sets an error code.
	/// </summary>
	private IEnumerator HandleCompletedRequest<T>(RequestBase<T> cliRequest, WWW req) {
		string strHttpErr = req.error;
		if (String.IsNullOrEmpty (strHttpErr)) {
			
			bool decodingComplete = false;

			ResponseHolder<T> dataHolder = null; 
			DecodeResponse(cliRequest, req, delegate (ResponseHolder<T> holder) {
				dataHolder = holder;
				decodingComplete=true;
			});

			// Waits frame by frame for DecodeResponse's callback before using dataHolder.
			while (decodingComplete == false) {
				yield return new WaitForEndOfFrame();
			}

			if(dataHolder == null){
				cliRequest.SetErrorCode (GameRequestError.ServerError, "Could not decode server response as "+ typeof(T));
				yield break;
			}

			var data = dataHolder.d;
			// A non-empty st in any decoded reply replaces the session token, whatever the
			// response code.
			if (!String.IsNullOrEmpty (dataHolder.st)) {
				m_sessionToken = dataHolder.st;
			}

			if (dataHolder.responseCode == 0) {
				m_lastResponseUserId = dataHolder.uid;

				// The data is accepted only if no user is set yet or the uid matches. A mismatch
				// is logged and dropped, and no error code is set here.
				if (String.IsNullOrEmpty (m_userId) || dataHolder.uid == m_userId) {
					cliRequest.SetResponseData (data);
				} else {
					Debug.LogWarning ("Invalid userId - ignore: currUserId=" + m_userId + " requestUserId=" + dataHolder.uid + " url=" + req.url);
				}
			} else {
				//host error
				var errMessage = data as ResponseBase;
				// Uses the server's error text when the payload is a ResponseBase, otherwise a
				// generic message.
				if(errMessage != null){
					Debug.LogWarning("Server error: code=" + dataHolder.responseCode
					                 + " message=" + errMessage.errorMessage
					                 + " addMessage=" + errMessage.additionalMessage
					                 + " url=" + req.url);

					cliRequest.SetErrorCode(GameRequestError.ServerError, errMessage.errorMessage);					                 
				}else{
					cliRequest.SetErrorCode (GameRequestError.ServerError, "Error message not processed");
				}
			}
		} else {
			Debug.LogWarning ("HTTP error: " + strHttpErr + " " + System.Text.Encoding.UTF8.GetString (req.bytes) + ", url=" + req.url);
			// A 403 clears the session token, so IsLoggedIn turns false and later Submit calls
			// fail with NotLoggedInError.
			if (strHttpErr.StartsWith ("403")) {
				m_sessionToken = null;
			}
			cliRequest.SetErrorCode (GameRequestError.HttpError, Encoding.UTF8.GetString (req.bytes));
		}
	}

	/// <summary>
	/// Unlike Logout it sets the fields to null; both make IsLoggedIn false.
	/// </summary>
	public void ResetSession() {
		m_sessionToken = null;
		m_userId = null;
		m_lastResponseUserId = null;
	}

	/// <summary>
	/// Advances the Rcs application once per frame. It stops while this component is disabled or
	/// destroyed.
	/// </summary>
	void Update() {
        Rcs.Application.Update();
    }
}
