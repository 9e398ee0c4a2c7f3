/// <summary>
/// Base of the game server's answers. With a non-zero response code the answer carries only the
/// error texts.
/// </summary>
public class ResponseBase {
	public string errorMessage;
	public string additionalMessage;
}
