using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Persistent startup controller. Initialize runs each setup step in order, then Update drives
/// Status through the splash wait, additive load of the main scene and the optional intro video
/// until Done destroys this object.
/// </summary>
public class InitializationProgress : SingletonPersistentBehaviour<InitializationProgress>
{
	private enum Status
	{
		Initializing,	// Just running the initialization steps
		Failed,			// Something failed in an init step
		Done,			// Init steps done, game is ready to be loaded
		ShowVideo,		// Show the intro video the first time ever for the client in a client install
		LoadingMainScene,	// Loading the main scene
		WaitingForSplashAnimation, // Waiting for the splash animation to finnish
	};
	
	private Status m_status;
	string m_errorStatus = string.Empty;

	bool m_useAssetServer = true;		// Enables/disables the asset server, no server will mean everything is loaded from asset bundles
	bool m_useAssetBundles = true;		// Enables/disable the use of asset bundles

	public Transform Spinner;
	public float SpinnerSpeed = 1.0f;
	public TextMeshProUGUI StatusText;
	public Image Slider;
	public TextMeshProUGUI DetailText;
	public TextMeshProUGUI PercentageText;
	public GameObject ProgressCamera;

	public Image Background;
	public Sprite iPhoneImage;
	public Sprite iPadImage;

	Action DetailUpdater;
	
	bool m_splashDone = false;
	AsyncOperation m_mainSceneLoading = null;

	float videoStartTime;

	private const int INIT_STAGES = 3;

	InitializationStepTracker m_tracker;

	/// <summary>
	/// Can't undo initialization routines since Unity don't really cleanup after it self
	/// restart the game., this is maybe the best option right now.
	/// </summary>
	void RestartInitialization()
	{
		PopupFactory.Instance.ShowServerSelectionPopup();
	}

	void Update()
	{
		// Update is a state machine. Coroutine steps and callbacks only set m_status, and every
		// frame acts on the current value.
		switch (m_status)
		{
			case Status.Initializing:
				Spinner.Rotate(Vector3.back, Time.deltaTime * SpinnerSpeed);
				if (DetailUpdater != null) {
					DetailUpdater ();
				}
				break;
			
			// Failed is never left, so the error dialog is shown once and Update stops here.
			case Status.Failed:
				PopupFactory.Instance.ShowServerErrorDialog("Initialization error!\n" + m_errorStatus);
				enabled = false;
				break;

			case Status.WaitingForSplashAnimation:
				if (m_splashDone) {
					LoadMainScene ();
				}
				break;
			
			case Status.LoadingMainScene:
				Spinner.Rotate(Vector3.back, Time.deltaTime * SpinnerSpeed * 1.3f);
				// The isDone check alone would suffice. The status comparison is always true
				// inside this case.
				if (m_mainSceneLoading != null && m_mainSceneLoading.isDone && m_status != Status.ShowVideo) {
					m_status = Status.ShowVideo;
				}
				break;
			
			case Status.ShowVideo:
				// VideoShown is saved straight away so the video plays only once per install, even
				// if the game is closed later in this run.
				if (GameProgress.Instance.Settings.VideoShown == false) {
					Handheld.PlayFullScreenMovie("intro_video.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
					GameProgress.Instance.Settings.VideoShown = true;
					GameProgress.Instance.SaveSettings();
				}

				m_status = Status.Done;
				break;

			// Done runs at most once, because Destroy removes this behaviour before the next
			// frame. Analytics m_firstTimeLaunch is cleared only here, so it stays set for the
			// whole first startup.
			case Status.Done:
				// Remove this camera
				var cameraCanvas = ProgressCamera.transform.Find ("Canvas");
				if (cameraCanvas != null && cameraCanvas.gameObject.activeSelf) {
					cameraCanvas.gameObject.SetActive (false);
				}

				Destroy (gameObject);

				Resources.UnloadUnusedAssets ();
				GameProgress.Instance.SetInitializationComplete ();
				m_tracker.Done ();
			
				SingletonBehaviour<Analytics>.Instance.m_firstTimeLaunch = false;
				break;
		}
	}

	void LoadMainScene()
	{
		// Starting in the Splash scene means the main scene still has to be loaded additively.
		// Starting anywhere else means it is already present, so the video step is skipped as
		// well.
		if ( SceneManager.GetActiveScene().name == "Splash") {
			m_mainSceneLoading = SceneManager.LoadSceneAsync ("Main", LoadSceneMode.Additive);
			m_status = Status.LoadingMainScene;
		} else {
			m_status = Status.Done;
		}
	}

	public void SplashAnimationComplete()
	{
		Audio.Instance.Event ("music/mus_welcome");
		ProgressCamera.SetActive (true);

		var cytavikSplashObject = GameObject.Find ("CytavikSplash");
		if (cytavikSplashObject) {
			cytavikSplashObject.SetActive (false);
		}

		m_splashDone = true;

	}
	
	private void Start()
	{
		// Outside the Splash scene no splash animation ever calls SplashAnimationComplete, so
		// m_splashDone is set now or the WaitingForSplashAnimation state would never end.
		if ( SceneManager.GetActiveScene().name != "Splash") {
			m_splashDone = true;
			ProgressCamera.SetActive (true);
		} else {
			ProgressCamera.SetActive (false);
		}

		float AspectRatio = this.ProgressCamera.GetComponent<Camera>().aspect;
		// An aspect above 0.74 counts as a tablet-shaped screen (4:3 gives 0.75) and gets the iPad
		// background. Otherwise the sprite assigned in the scene stays.
		if (AspectRatio > 0.74f) {
			Background.sprite = iPadImage;
		}
		StartInitializing();
	}

	/// <summary>
	/// m_status is reset before the coroutine starts, so a restart after a failure begins again
	/// from the Initializing state.
	/// </summary>
	public void StartInitializing()
	{
		GameClient.Instance.ResetSession();	// Cleanup all current server sessions etc
		m_status = Status.Initializing;	// Set this to make sure that we don't run anything else
		Slider.fillAmount = 0;

		StartCoroutine(Initialize());
	}

  IEnumerator InitHatch()
  {
    InitializationStepTracker tracker = new InitializationStepTracker("BEACON_INITIALIZE");
    StatusText.text = "Hatch login...";

    yield return StartCoroutine(GameClient.Instance.HatchLogin((status) =>
      {
        // The Analytics Initialize call comes after a successful Hatch login, since it is set up
        // only on that path.
        m_status = status ? Status.Initializing : Status.Failed;

        if (m_status == Status.Initializing)
        {
	        // Init analytics that goes through Beacon from here...
	        SingletonBehaviour<Analytics>.Instance.Initialize();
        }
      }));
    
    tracker.Done();
  }

  IEnumerator InitServer()
  {
    InitializationStepTracker tracker = new InitializationStepTracker("INITIALIZE_SERVER");
    StatusText.text = "Server connect...";

    yield return StartCoroutine(GameClient.Instance.CoLogin((status) =>
      {
        if (status)
        {
          GameProgress.Instance.LoadLocalPlayerData();

          if (Application.isEditor && GameProgress.Instance.Player != null)
          {
            JsonUtil.Save(GameProgress.Instance.ServerPlayerData, "server_playerdata.json");
            JsonUtil.Save(GameProgress.Instance.Player, "local_playerdata.json");
            GameProgress.Instance.CompareLocalAndServerPlayerData();
          } 

          // Server player data replaces local data only when this environment enables
          // ServerAuthority and either the server or local copy is flagged ServerAuthority.
          // Otherwise the local data is kept and validated.
          if (EnvironmentSettings.Instance.ServerAuthority &&
              (GameProgress.Instance.ServerPlayerData.ServerAuthority ||
               (GameProgress.Instance.Player != null && GameProgress.Instance.Player.ServerAuthority)))
          {
            // Always use the server player data here
            GameProgress.Instance.UseServerPlayerData();
          }
          else
          {
            GameProgress.Instance.ValidatePlayerData();
          }
        }
        else
        {
          // By default count login as successful if ServerAuthority is off
          if (!EnvironmentSettings.Instance.ServerAuthority)
          {
	          GameProgress.Instance.LoadLocalPlayerData();
	          GameProgress.Instance.ValidatePlayerData();
	          status = true;
          }
        }

        m_status = status ? Status.Initializing : Status.Failed;
      }));
	  
	  
    tracker.Done();
  }

  IEnumerator ServerSelection()
  {
    InitializationStepTracker tracker = new InitializationStepTracker("SERVER_SELECT");
    
    // The server is always set to Production without asking. That makes the second wait loop
    // finish at once, because ServerSelected is already true.
    if (!GameProgress.Instance.Settings.ServerSelected)
    {
      // The step waits for the splash animation before the server is chosen.
      while (m_splashDone == false)
      {
        // Wait until splash screen is done
        yield return new WaitForEndOfFrame();
      }
      
      // Instead of server selector, just default to production server.
      GameProgress.Instance.Settings.Server = ServerType.Production;
      GameProgress.Instance.Settings.ServerSelected = true;
      GameProgress.Instance.SaveSettings();
	  
      while (!GameProgress.Instance.Settings.ServerSelected)
      {
        // Wait for chosen server
        yield return new WaitForEndOfFrame();
      }
    }
    
    tracker.Done();
  }

  IEnumerator CheckClientVersion()
  {
    InitializationStepTracker tracker = new InitializationStepTracker("CLIENT_VERSION");
    StatusText.text = "Checking for updates...";
    ClientVersion.VersionInformation requiredVersion;
    
    if (ClientVersion.GetRequiredVersion(out requiredVersion))
    {
      long current = ClientVersion.ConvertVersionStringToNumber(Application.version);
      long required = ClientVersion.ConvertVersionStringToNumber(requiredVersion.clientVersion);

      // Version strings are compared as numbers from ConvertVersionStringToNumber. When an update
      // is required, the endless loop keeps the init sequence parked behind the dialog for good.
      if (required > current)
      {
        var popup = PopupFactory.Instance.CreateUpdateRequiredDialog();

        string url = (Application.platform == RuntimePlatform.Android) 
					? requiredVersion.url_android : requiredVersion.url_ios;

        popup.SetContents(requiredVersion.title, requiredVersion.body, requiredVersion.clientVersion, Application.version, url);

        while (true)
        {
          yield return new WaitForEndOfFrame();
        }
      }

      // Maintenance blocks in the same endless way, after the update check.
      if (requiredVersion.maintenance)
      {
        PopupFactory.Instance.CreateMaintenanceDialog();

        while (true)
        {
          yield return new WaitForEndOfFrame();
        }
      }
    }
    else
    {
      // If the required version can't be fetched, the start fails and Update shows the error;
      // the sequence stays parked here.
      m_status = Status.Failed;
      m_errorStatus = "Could not verify client version.";
      while (true)
      {
	      yield return new WaitForEndOfFrame();
      }
    }
	  
    tracker.Done();
  }

  IEnumerator InitPayment() 
  {
    InitializationStepTracker tracker = new InitializationStepTracker("PAYMENTS");
    StatusText.text = "Initializing payments";
    yield return StartCoroutine(PaymentSystem.Instance.Initialize((status) =>
      {
        m_status = status ? Status.Initializing : Status.Failed;
      }));

    tracker.Done();
  }

	IEnumerator InitAds()
	{
		InitializationStepTracker tracker = new InitializationStepTracker("ADS");
	    StatusText.text = "Initializing ads";
		yield return StartCoroutine (AdsSystem.Instance.Initialize ());
		tracker.Done();
	}

	IEnumerator InitFacebook()
	{
		InitializationStepTracker tracker = new InitializationStepTracker("FACEBOOK");
		StatusText.text = "Initializing Facebook";

		yield return StartCoroutine (FacebookConnect.Instance.Initialize ());

		tracker.Done();
	}

	IEnumerator InitFirstTimeStart()
	{
	    StatusText.text = "Checking for first time launch";

	    var hasAnyAccount =
		    !string.IsNullOrEmpty(GameProgress.Instance.GetCurrentAccount().UID) ||
		    !string.IsNullOrEmpty(GameProgress.Instance.GetCurrentAccount().FBUID);
		    
		// The Facebook prompt is shown only when there is no UID or FBUID and ServerAuthority is
		// on. The step waits until the prompt's callback fires.
		if (!hasAnyAccount && EnvironmentSettings.Instance.ServerAuthority)
		{
			InitializationStepTracker tracker = new InitializationStepTracker ("FIRST_TIME_STARTUP");

			bool completed = false;
			PopupFactory.Instance.ShowFTUEFacebookPrompt(() => { completed = true; });

			while (!completed)
			{
				yield return new WaitForEndOfFrame();
			}

			tracker.Done();
		}
		else
		{
			yield return (null);
		}
	}

	IEnumerator InitEconomy()
	{
		InitializationStepTracker tracker = new InitializationStepTracker("ECONOMY");

		StatusText.text = "Initializing economy";
		Economy.Instance.Initialize();

		yield return null;

		tracker.Done();
	}

	IEnumerator InitAssetServer()
	{
		InitializationStepTracker tracker = new InitializationStepTracker("ASSETS");
		StatusText.text = "Loading assets...";

		if (m_useAssetServer) {
			// DetailUpdater is polled in Update while the state is Initializing, so the download
			// text refreshes every frame until it is cleared below.
			DetailUpdater = () => 
			{
				DetailText.text = AssetServer.Instance.DownloadStatus;	
			};

			// m_errorStatus is cleared on success, so a later failed step does not show this reason.
			yield return StartCoroutine (AssetServer.Instance.Initialize ((status) => 
				{
					m_status = status ? Status.Initializing : Status.Failed;
					m_errorStatus = status ? string.Empty : "Asset loading failure";
				}));

			DetailText.text = string.Empty;
			DetailUpdater = null;
		}
		tracker.Done();
	}

	/// Loads all needed configurations into memory
	IEnumerator LoadGameConfiguration()
	{
		InitializationStepTracker tracker = new InitializationStepTracker("GAME_CONFIGURATION");
		StatusText.text = "Loading configurations...";

		if (GameData.Instance.LoadConfigurations ()) {
			m_status = Status.Initializing;
		} else {
			Logging.Log ("Status set to FAILED");
			m_status = Status.Failed;
			m_errorStatus = "Configuration failure for: " + GameData.Instance.ParsingConfiguration;
		}

		yield return new WaitForEndOfFrame ();

		tracker.Done();
	}

	/// <summary>
	/// This offline setup uses local player data, device time as server time, and an empty PvP
	/// event list, so code that reads these still has values. The analytics session starts when
	/// initialization completes, as it does after the online login, so a pause can end it.
	/// </summary>
	IEnumerator NoNetworkSetup()
	{
		/// Mini setup neede to have stuff kind off working
		GameProgress.Instance.LoadLocalPlayerData();
		GameProgress.Instance.ValidatePlayerData();
		GameProgress.Instance.SetServerTime (TimeUtility.EpochMilliSeconds ());
		GameData.Instance.Data.PvPEvents = new List<SYRIVO.GameShared.PvPEvent> ();
		GameProgress.Instance.AddInitializationCompleteListener (SingletonBehaviour<Analytics>.Instance.SessionStart);

		yield return null;
	}
	
	IEnumerator Initialize()
	{
		// A missing account UID marks this as a first launch for analytics. The flag is cleared in
		// the Done state.
		SingletonBehaviour<Analytics>.Instance.m_firstTimeLaunch = string.IsNullOrEmpty (GameProgress.Instance.GetCurrentAccount ().UID);
		
		m_tracker = new InitializationStepTracker ("INITIALIZE");

		List<Func<IEnumerator>> initMethods = new List<Func<IEnumerator>> ();

		// The step order matters. The server must be chosen before login, assets must load before
		// configuration, and player data must load before the economy.
		if (EnvironmentSettings.Instance.NoNetwork) 
		{
			initMethods.Add (LoadGameConfiguration);
			initMethods.Add (NoNetworkSetup);
			initMethods.Add (InitEconomy);
		} 
		else 
		{
			initMethods.Add (ServerSelection);
			initMethods.Add(InitHatch);
			initMethods.Add (InitAssetServer);
			initMethods.Add (CheckClientVersion);
			initMethods.Add (LoadGameConfiguration);
			initMethods.Add (InitFacebook);
			initMethods.Add (InitFirstTimeStart);
			initMethods.Add (InitServer);
			initMethods.Add (InitEconomy);
			initMethods.Add (InitPayment);
			initMethods.Add (InitAds);
		}

		float currentMethod = 0;

		foreach (Func<IEnumerator> init in initMethods) 
		{
			// Update progress
			currentMethod ++;	// 0 for first step, e.g. start of operation "x"
			// The divisor is Count + 1, so the bar never reaches 100% during the steps. For
			// example, with 11 steps the first shows 1/12 ≈ 8% and the last 11/12 ≈ 92%.
			Slider.fillAmount = currentMethod / (initMethods.Count + 1);
			PercentageText.text = (currentMethod / (initMethods.Count + 1)).ToString ("P0");

			yield return StartCoroutine (init());

			// After each step the status is checked. A Failed status stops the sequence, and
			// Update then shows the error.
			if (m_status == Status.Failed) {
				yield break;
			}
		}

		// After the last step, Update takes over by waiting for the splash animation to finish.
		if (m_status == Status.Initializing) {
			StatusText.text = "Calculating cash...";
			m_status = Status.WaitingForSplashAnimation;

		}
	}

} // class InitializationProgress
