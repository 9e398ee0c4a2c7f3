using System.Collections.Generic;

/// <summary>
/// Answer to RequestMessages.
/// </summary>
public class MessagesResponse : ResponseBase {
	public List<Message> messages;
}
