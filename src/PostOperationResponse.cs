using System.Collections.Generic;
using SYRIVO.GameShared;

/// <summary>
/// Answer to RequestPostOperation, also made by InternalPlaybackEngine: whether the playback
/// succeeded, its explanation and the id of the failing operation, the server time in epoch
/// milliseconds, information on the operations, new steal targets and the resulting player data.
/// </summary>
public class PostOperationResponse : ResponseBase {
	public bool success;
	public string info;
	public long lastId;
	public long epochMilliseconds;
	public List<OperationInfo> operationInfo;
	public List<StealTarget> stealTargets;
	public PlayerData playerData;
}
