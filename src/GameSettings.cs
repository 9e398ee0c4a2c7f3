/// <summary>
/// The device settings, saved as settings.json: file version, chosen server, sound, music and
/// notification switches, whether the intro video was shown, and the account of each server.
/// </summary>
public class GameSettings {
	public int SaveFileVersion;
	public ServerType Server;
	public bool ServerSelected;
	public bool Sound;
	public bool Music;
	public bool Notifications;
	public bool VideoShown;
	public AccountDetails DevAccount;
	public AccountDetails StagingAccount;
	public AccountDetails ProductionAccount;
}
