/// <summary>
/// The game server to use; stored in the settings.
/// </summary>
public enum ServerType {
	Development,
	Staging,
	Production
}
