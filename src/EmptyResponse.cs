/// <summary>
/// An answer without data; only its outcome is read.
/// </summary>
public class EmptyResponse : ResponseBase {
}
