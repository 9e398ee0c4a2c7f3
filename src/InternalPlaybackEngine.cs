/*
 * Replays a list of operations on the client against a private copy of the current player data. It
 * returns the result through the same response type the server reply uses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using SYRIVO.GameShared;

public class InternalPlaybackEngine : MonoBehaviour
{
  SYRIVO.GameShared.OperationPlayback m_playback;
  SYRIVO.GameShared.Engine m_engine;

  public void Reset()
  {
    if (GameData.Instance.Data != null)
    {
      // Encoding and then decoding gives a separate PlayerData object, so playback changes the
      // copy and not GameProgress.Current.
      string encoded = JsonUtil.Encode(GameProgress.Current);
      SYRIVO.GameShared.PlayerData playerData = JsonUtil.Decode<SYRIVO.GameShared.PlayerData>(encoded);
      m_engine = new SYRIVO.GameShared.Engine(GameData.Instance.Data, playerData, new SYRIVO.GameShared.DummyEventHandler(), new SYRIVO.GameShared.DummyAnalyticsHandler(), new SYRIVO.GameShared.DummyServerDataHandler());
    }
  }

  public void Play(List<SYRIVO.GameShared.Operation> ops, Action<PostOperationResponse> callback)
  {
    StartCoroutine(AsyncPlayback(ops, callback));
  }

  IEnumerator AsyncPlayback(List<SYRIVO.GameShared.Operation> ops, Action<PostOperationResponse> callback)
  {
    // Waiting until the end of the frame means the callback always runs later, not inside the Play
    // call, much like a network reply would.
    yield return new WaitForEndOfFrame();
    m_playback = new SYRIVO.GameShared.OperationPlayback(m_engine, ops);
    bool success = m_playback.Play(false);

    // stealTargets is left null, so the publisher's response handler keeps the player's current
    // steal targets.
    PostOperationResponse response = new PostOperationResponse()
    {
      epochMilliseconds = TimeUtility.EpochMilliSeconds(),
      info = m_playback.Explanation,
      lastId = m_playback.LastErrorAt,
      operationInfo = m_playback.OperationInfos,
      playerData = m_engine.Player,
      stealTargets = null,
      success = success
    };

    callback(response);
  }
}
