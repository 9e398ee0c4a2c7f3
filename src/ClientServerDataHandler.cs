using System.Collections.Generic;
using SYRIVO.GameShared;
using UnityEngine;

/// <summary>
/// The client engine's way to data that only the game server has. Steal targets and PvP group
/// progress go through GameClient's requests. The server applies steals and payments itself when
/// it plays back the StealResult and IAPPurchase operations, so the client sends nothing for them.
/// </summary>
public class ClientServerDataHandler : IServerDataHandler {

	Engine m_engine;

	public void SetEngine(Engine engine) {
		m_engine = engine;
	}

	/// <summary>
	/// The targets are set when the answer arrives.
	/// </summary>
	public void FindStealTargets() {
		GameClient client = SingletonBehaviour<GameClient>.Instance;
		client.Submit<StealTarget[]>(client.gameObject, new RequestStealTargets(), (error, targets) => {
			if (error == GameRequestError.NoError && targets != null) {
				m_engine.Steal.SetStealTargets(new List<StealTarget>(targets));
			} else {
				Debug.LogWarning("Could not fetch steal targets: " + error);
			}
		});
	}

	public void RemoveCustomersFromTarget(StealTarget stealTarget) {
	}

	public void RemoveShieldFromTarget(StealTarget stealTarget) {
	}

	public void SavePvPGroupData(long groupId, PvPGroupData data) {
		GameClient client = SingletonBehaviour<GameClient>.Instance;
		client.Submit<EmptyResponse>(client.gameObject, new RequestPvPGroupPost(groupId, data), (error, response) => {
			if (error != GameRequestError.NoError) {
				Debug.LogWarning("Could not save PvP group data of group " + groupId + ": " + error);
			}
		});
	}

	public void ProcessPayments(string paymentProvider) {
	}
}
