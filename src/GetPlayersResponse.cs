using System.Collections.Generic;
using SYRIVO.GameShared;

/// <summary>
/// Answer to RequestGetPlayers: one entry per stored player.
/// </summary>
public class GetPlayersResponse : ResponseBase {
	public List<User> users;

	public class User {
		public PlayerData playerData;
	}
}
