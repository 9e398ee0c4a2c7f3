/// <summary>
/// One message to the player from the server; the timestamp orders messages and marks them read.
/// </summary>
public class Message {
	public long timestamp;
}
