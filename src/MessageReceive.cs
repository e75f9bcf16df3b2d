using LANRIVEX.Api;

/// <summary>
/// The result of claiming one gift: its id as the mailbox list keys it, and the server's error
/// word ("limited", "expired") or an empty string.
/// </summary>
public class MessageReceive
{
	public MessageReceive(MessageReceivedResult result)
	{
		Id = (uint)result.Id;
		Error = result.Error;
	}

	public uint Id { get; private set; }

	public string Error { get; private set; }
}
