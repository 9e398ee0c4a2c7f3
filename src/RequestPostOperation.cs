using System.Collections.Generic;
using SYRIVO.GameShared;

/// <summary>
/// Posts a batch of recorded operations for the server to play back on its copy of the player.
/// </summary>
public class RequestPostOperation : RequestBase<PostOperationResponse> {
	public RequestPostOperation(List<Operation> operations)
		: base(HttpRequestType.POST, "/operations", new { operations = operations }) {
	}
}
