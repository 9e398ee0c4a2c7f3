using System.Collections.Generic;
using SYRIVO.GameShared;

/// <summary>
/// Sends recorded operations on to the server and tells whether a post is still waiting for its
/// answer.
/// </summary>
public interface IOperationPublisher {
	void PostOperations(List<Operation> ops);
	bool IsRequestPending();
}
