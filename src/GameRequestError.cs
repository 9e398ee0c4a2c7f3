/// <summary>
/// Outcome of a game-server request. Callers write success as NoError, OK, NONE or None; all four
/// are the same value.
/// </summary>
public enum GameRequestError {
	NoError = 0,
	OK = NoError,
	NONE = NoError,
	None = NoError,
	NotLoggedInError,
	TimeoutError,
	ServerError,
	HttpError
}
