using UnityEngine;

/// <summary>
/// How this build runs, set in the scene.
/// </summary>
public class EnvironmentSettings : SingletonBehaviour<EnvironmentSettings> {

	/// <summary>
	/// Use the game server on this machine, http://localhost:8082, whatever server is selected.
	/// </summary>
	public bool LocalServer = true;

	/// <summary>
	/// The server's copy of the player data wins over the local one, and a failed sign-in stops
	/// the game.
	/// </summary>
	public bool ServerAuthority = false;

	/// <summary>
	/// Play without any network: local player data only, nothing is posted.
	/// </summary>
	public bool NoNetwork = false;

	/// <summary>
	/// Show the welcome-back popup when a new session brings offline earnings.
	/// </summary>
	public bool ShowWelcomePopup = true;

	/// <summary>
	/// Play posted operations back on a local engine instead of posting them to the server.
	/// </summary>
	public bool InternalTestEngine = false;
}
