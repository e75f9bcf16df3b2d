using LANRIVEX.Api;

/// <summary>
/// One gift in the mailbox as the list rows show it: the inbox message with the master id of what
/// it carries (the free stone and gold rows for currency gifts) and that item's name.
/// </summary>
public class MessageItem
{
	private Message m_message;

	public MessageItem(Message message)
	{
		m_message = message;
	}

	public ulong Id { get { return m_message.Id; } }

	public Message.MessageItemType ItemType { get { return m_message.ItemType; } }

	public int Quantity { get { return m_message.Quantity; } }

	public string Title { get { return m_message.Title; } }

	public int ExpiredAt { get { return m_message.ExpiresAt; } }

	/// <summary>
	/// Currency gifts carry no master id; they stand for the free stone and gold stacked items.
	/// </summary>
	public uint MasterId
	{
		get
		{
			switch (m_message.ItemType)
			{
				case Message.MessageItemType.FreeCp:
					return EtcItemData.Stone.IdForFree;
				case Message.MessageItemType.Gold:
					return EtcItemData.Gold.ItemId;
				default:
					return (uint)m_message.MasterId;
			}
		}
	}

	public string ItemName
	{
		get
		{
			switch (m_message.ItemType)
			{
				case Message.MessageItemType.Item:
					return new LANRIVEX.Tables.Item(MasterId).name_str_id;
				case Message.MessageItemType.Jewel:
					return new LANRIVEX.Tables.Jewel(MasterId).name;
				default:
					return EtcItemData.Get(MasterId).name_str_id;
			}
		}
	}
}
