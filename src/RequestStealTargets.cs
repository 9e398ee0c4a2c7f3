using SYRIVO.GameShared;

/// <summary>
/// Asks for players to steal customers from.
/// </summary>
public class RequestStealTargets : RequestBase<StealTarget[]> {
	public RequestStealTargets()
		: base(HttpRequestType.GET, "/steal/targets") {
	}
}
