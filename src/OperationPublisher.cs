/*
 * Sends batches of operations to the server one at a time, or replays them through a local
 * playback engine when the internal test engine is enabled. PostOperations copies each non-empty
 * batch onto a first-in, first-out queue and starts PostOperationQueue. That coroutine sends one
 * batch, then waits for HandleOperationResponse to clear m_waitingForPostResult before sending the
 * next. A successful response updates server time and stores operation infos, which
 * FindAndRemoveOperationInfo later takes out. Under server authority, a failed response stops all
 * further publishing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SYRIVO.GameShared;

/// <summary>
/// Helper class for posting request to server posting bunch of operations
/// </summary>
class OperationPublisher : SingletonBehaviour<OperationPublisher>, IOperationPublisher
{
	/// <summary>
	/// This is true from the moment a batch is sent until its response is handled. The batch has
	/// already left m_postQueue by then, so this flag is what keeps IsRequestPending true.
	/// </summary>
	bool m_waitingForPostResult = false;
	/// <summary>
	/// Allows only one PostOperationQueue loop at a time. m_runStart holds the realtime clock at
	/// the start of that loop.
	/// </summary>
	bool m_running = false;
	float m_runStart = 0;
	List<SYRIVO.GameShared.OperationInfo> m_operationInfos = null;
	List<List<SYRIVO.GameShared.Operation>> m_postQueue = null;	// Holds an outstanding queue of operations to be posted to the server
	InternalPlaybackEngine m_internalPlayback = null;
	bool m_stopPublishing = false;	// Set to true if posting to the server fails

	/// <summary>
	/// Both lists are created again here, so anything still queued when the component was disabled
	/// is lost when it is re-enabled.
	/// </summary>
	void OnEnable()
	{
		m_operationInfos = new List<SYRIVO.GameShared.OperationInfo> ();
		m_postQueue = new List<List<SYRIVO.GameShared.Operation>> ();

		// Every save rebuilds the internal playback engine from the saved progress, so replays
		// start from the current state.
		GameProgress.OnSaveProgress += ResetPlayback;
	}

	private void OnDisable()
	{
		GameProgress.OnSaveProgress -= ResetPlayback;
	}

	void ResetPlayback()
	{
		if (EnvironmentSettings.Instance.InternalTestEngine) {
			// The component is added on first use and reused after that.
			if (!m_internalPlayback) {
				m_internalPlayback = gameObject.AddComponent<InternalPlaybackEngine> ();
			}

			m_internalPlayback.Reset ();
		}
	}

	public bool IsRequestPending()
	{
	  return m_postQueue.Count > 0 || m_waitingForPostResult;
	}
  
	public float GetCurrentPublishDuration()
	{
		if (m_running)
		{
			// For example, a run that started at 10.0 s and is checked at 12.5 s gives 2.5.
			return Time.realtimeSinceStartup - m_runStart; 
		}
		return 0;
	}

	public int OperationsInQueueCount()
	{
		int totalOps = 0;
		foreach (List<SYRIVO.GameShared.Operation> ops in m_postQueue)
		{
			totalOps += ops.Count;
		}
		return totalOps;
	}

	public System.Collections.IEnumerator WaitForRequestProcessing()
	{
		while (IsRequestPending())
		{
			yield return new WaitForEndOfFrame();
		}
	}

	private System.Collections.IEnumerator PostOperationQueue()
	{
		// A second start during an active run exits here. The running loop still picks up the new
		// batch because it checks the queue count on every pass.
		if (m_running)
		{
			yield break;
		}

		m_running = true;
		m_runStart = Time.realtimeSinceStartup;

		// This is read once per run, so every batch in one run is stamped with the same time in
		// the debug text.
		long epochTime = TimeUtility.EpochSeconds ();

		// Post all operation request
		while (m_postQueue.Count > 0 && !m_stopPublishing)
		{
			while (m_waitingForPostResult)
			{
				yield return new WaitForEndOfFrame();
			}

			// Batches go out in the order they were queued.
			var postedOps = m_postQueue[0];
			m_postQueue.RemoveAt(0);

			Logging.Log ("Posting " + postedOps.Count + " ops to server.");

			RequestPostOperation req = new RequestPostOperation( postedOps );
			m_waitingForPostResult = true;
			var startTime = Time.realtimeSinceStartup;

			if (DebugOverlay.Instance)
			{
				// The last Id lookup works because PostOperations only queues non-empty batches.
				DebugOverlay.Instance.SetText(string.Format("{0} Sent {1} operations, last id: {2}", epochTime, postedOps.Count, postedOps[postedOps.Count-1].Id));
			}
			
			if (!EnvironmentSettings.Instance.InternalTestEngine) {
				GameClient.Instance.Submit<PostOperationResponse>(gameObject, req,
					(error, response) => 
					{
						HandleOperationResponse (startTime, error, postedOps, response, epochTime);
					}, 25f);
			} else {	// We are not submitting to the server, instead we are playing the operation back here on the client
				m_internalPlayback.Play (postedOps, 
					(response) => 
					{
						HandleOperationResponse(startTime, GameRequestError.NoError, postedOps, response, epochTime);
					});
			}
		}

		// The flag is cleared when the queue is empty, or when publishing has stopped.
		m_running = false;
	}

	void HandleOperationResponse(float startTime, GameRequestError error, List<SYRIVO.GameShared.Operation> postedOps, PostOperationResponse response, long epochTime)
	{
		var elapsed = Time.realtimeSinceStartup - startTime;
		m_waitingForPostResult = false;

		// A batch counts as failed if either the transport reports an error or the response says
		// it did not succeed.
		if (error != GameRequestError.NoError || !response.success) {
			// serverj said no, so save all these shits to file debugggsss
			JsonUtil.Save (postedOps, "failed_ops_post.json");
			Debug.LogWarning("Received error from server when posting operations");
			if (Economy.Model.Player.ServerAuthority && EnvironmentSettings.Instance.ServerAuthority) {
				// If there is no response, the message is chosen from the error type. Without
				// server authority on both sides, a failure is only logged and later batches still
				// go out.
				var explanation = response != null ? response.info : (error == GameRequestError.ServerError ? "Server error" : "Server timeout");
				m_stopPublishing = true;

				PopupFactory.Instance.ShowServerErrorDialog (explanation);
			}
		} else {
			GameProgress.Instance.SetServerTime (response.epochMilliseconds);
			if (response.operationInfo != null) {
				foreach (SYRIVO.GameShared.OperationInfo op in response.operationInfo) {
					m_operationInfos.Add (op);
				}
			}

			if (response.stealTargets != null) {
				Economy.Model.Player.StealTargets = response.stealTargets;
			}

			Logging.Log ("Successfully posted " + postedOps.Count + " ops.");
		}

		ShowDebug (postedOps, elapsed, epochTime, error, response);
	}

	/// <summary>
	/// Queues new operations to the server
	/// </summary>
	public void PostOperations(List<SYRIVO.GameShared.Operation> ops)
	{
		// Operations arriving in no-network mode, or after publishing has stopped, are dropped and
		// not queued.
		if (EnvironmentSettings.Instance.NoNetwork || m_stopPublishing) {
			return;
		}
		
		// copy all received ops
		List<SYRIVO.GameShared.Operation> postOperationBuffer = new List<SYRIVO.GameShared.Operation>();
		// Copying the list means later changes to the caller's list do not reach the queued batch.
		foreach (var op in ops)
		{
			postOperationBuffer.Add( op );
		}

		// only send non-empty sets
		if (postOperationBuffer.Count > 0)
		{
			m_postQueue.Add(postOperationBuffer);
			StartCoroutine(PostOperationQueue());
		}
	}

	public static void ShowDebug(List<SYRIVO.GameShared.Operation> postedOps, float elapsed, long epochTime, GameRequestError error, PostOperationResponse response)
	{
		if (DebugOverlay.Instance)
		{
			// Parse operation id's (first to last if >1)
			var operationId = postedOps[0].Id.ToString();
			// For example, ids 12 to 15 are shown as "12-15", and a single op 12 is shown as "12".
			if (postedOps.Count > 1) operationId += "-" + postedOps[postedOps.Count - 1].Id;

			if (error == GameRequestError.NoError)
			{
				if (response.success)
				{
					DebugOverlay.Instance.SetText(string.Format("{2} [{0}] Lat:{1:F2}\n", operationId, elapsed, epochTime));
					// The local progress is compared with the player data returned in the
					// response.
					ShowPlayerDataDiff(GameProgress.Current, response.playerData);
				}
				else
				{
					DebugOverlay.Instance.SetText(string.Format("{2} [{0}] Lat:{1:F2} <b>Failed after op {3}</b>\nReason:{4}", operationId, elapsed, epochTime, response.lastId, response.info));
				}
			}
			else
			{
				DebugOverlay.Instance.SetText(string.Format("{2} [{0}] Lat:{1:F2} <b>Internal server error</b>\n", operationId, elapsed, epochTime));
			}
		}
	}

	public static void ShowPlayerDataDiff(PlayerData local, PlayerData server)
	{
		if (DebugOverlay.Instance && DebugOverlay.Instance.Enabled)
		{
			var diffString = string.Empty;
			var match = true;
			DataDifference diff = DataComparer.DetailedCompare<PlayerData>(local, server);
			diffString = DataComparer.DifferenceToString(diff, out match);

			if (!match)
			{
				DebugOverlay.Instance.AddText(string.Format("Local/Server <b>Mismatch</b>\n{0} ", diffString));
				Debug.LogWarning(string.Format("Local/Server <b>Mismatch</b>\n{0} ", diffString));
			}
			else
			{
				DebugOverlay.Instance.SetText(string.Format("Local/Server identical"));
			}
		}
	}
	
	/// <summary>
	/// Find the right operationinfo that were returned from the server by posting
	/// Remove it (else we will end up with tons of operationinfos)
	/// </summary>
	public SYRIVO.GameShared.OperationInfo FindAndRemoveOperationInfo(long operationId)
	{
		// This is a linear search that removes and returns the first info with a matching id, or
		// returns null if none matches. It returns right after Remove, so the loop never goes on
		// over the changed list.
		foreach(SYRIVO.GameShared.OperationInfo info in m_operationInfos)
		{
			if (info.Id == operationId)
			{
				m_operationInfos.Remove(info);
				return info;
			}
		}
		return null;
	}
};
