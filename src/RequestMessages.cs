/// <summary>
/// Asks for the player's messages with a timestamp of at least since.
/// </summary>
public class RequestMessages : RequestBase<MessagesResponse> {
	public RequestMessages(long since)
		: base(HttpRequestType.GET, "/messages?since=" + since) {
	}
}
