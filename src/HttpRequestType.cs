/// <summary>
/// HTTP method of a game-server request; a POST carries a JSON body.
/// </summary>
public enum HttpRequestType {
	GET,
	POST
}
