using System.Collections.Generic;
using SYRIVO.GameShared;

/// <summary>
/// Answer to RequestInit: the server version, the server's copy of the player, the PvP events and
/// the server time in epoch milliseconds.
/// </summary>
public class LoginResponse : ResponseBase {
	public string serverVersion;
	public LoginState state;
	public List<PvPEvent> PVPEvents;
	public long epochMilliseconds;

	public class LoginState {
		public PlayerData playerData;
	}
}
