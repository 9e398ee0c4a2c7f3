/// <summary>
/// The envelope of every game-server answer: the data, a new session token when non-empty, the
/// response code (0 is success) and the uid of the player the answer is for.
/// </summary>
public class ResponseHolder<T> {
	public T d;
	public string st;
	public int responseCode;
	public string uid;
}
