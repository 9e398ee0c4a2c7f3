/// <summary>
/// Answer to RequestPostPlayer; only its outcome is read.
/// </summary>
public class PostPlayerResponse : ResponseBase {
}
