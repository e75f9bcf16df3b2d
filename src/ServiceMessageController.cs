/*
 * Manages the service message inbox. It fetches the messages, tells a listener whether there are
 * any and whether any are newer than the last time the panel opened, and claims the items attached
 * to selected messages. MakeUI must run first to build the panel. Open sets reserveOpen and starts
 * a fetch, and the panel opens only when that fetch completes. A claim goes through
 * RequestMessageReceive and then a result dialog, and closing that dialog starts a new fetch. The
 * transition and receiveRequest fields each hold at most one request in flight and block new ones
 * until their callbacks clear them. The quest task is told through a message id when the panel
 * opens and closes.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using System.Text;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.Api;
using LANRIVEX.Utils;
using LANRIVEX.Task;

public class ServiceMessageController
{
	const string pnlMessagePath = "UI/Common/Component/Pre_Pnl_Menu_message";
	/// <summary>
	/// Storage key for the Unix time of the last panel open, saved as a string and read back by
	/// IsActiveAlert.
	/// </summary>
	const string lastOpenDateRecordKeyword = "ServiceMessageDate";
	const ushort serviceMessageOpenedMessage = 30001;

	ServiceMessageComponent messageComponent;
	ServiceMessageTransition transition;
	RequestMessageReceive receiveRequest;
	List<LANRIVEX.Api.Message> serviceMessages;
    UIManager uiManager;

	/// <summary>
	/// First argument: at least one message exists. Second argument: some message was created after
	/// the stored last-open time.
	/// </summary>
	public Action<bool, bool> OnMessageReceiveComplete;

	/// <summary>
	/// Set by Open and cleared by whichever fetch callback runs next.
	/// </summary>
	bool reserveOpen = false;

    public ServiceMessageController()
    {
    }

	public void MakeUI()
	{
		this.uiManager = new UIManager();

		UInt16 panelId = uiManager.addPanel(pnlMessagePath);

		messageComponent = this.uiManager.getTransform(panelId).gameObject.AddComponent<ServiceMessageComponent>();
		messageComponent.OnRequestReceiveMessages = RequestReceiveMessages;
	}

	public void Open()
    {
		// If a fetch is already running, UpdateInventoryMessages returns early, but the flag stays
		// set, so that fetch's completion opens the panel.
		reserveOpen = true;

		UpdateInventoryMessages();

		// The quest task gets false on open and true on close with the same message id, so the two
		// sends must stay paired.
		G.taskScheduler.SendMessage(TaskType.QuestTask, serviceMessageOpenedMessage, false);
	}

	void OnClose()
	{
		this.messageComponent.Close();

		G.taskScheduler.SendMessage(TaskType.QuestTask, serviceMessageOpenedMessage, true);
	}

	public void OnRelease()
	{
		this.uiManager.cleanUp();

		this.OnMessageReceiveComplete = null;
	}

	bool IsReceiveLocked{
		get{
			return receiveRequest != null;
		}
	}

	public void UpdateInventoryMessages()
	{
		// Only one fetch runs at a time; later calls are dropped until the callback clears the
		// field.
		if(this.transition != null)
		{
			return;
		}

		this.transition = new ServiceMessageTransition(
			LANRIVEX.Tables.ApiErrorConfig.eSCREENID.OPTION_MESSAGE
			, CompleteInventoryMessages
			, ErrorInventoryMessages);
	}

	void CompleteInventoryMessages(List<LANRIVEX.Api.Message> items)
	{
		this.serviceMessages = items;

		this.transition = null;

		if(this.OnMessageReceiveComplete != null)
		{
			// The alert is computed before the new open time is saved below, so when this fetch
			// opens the panel the listener still sees the messages as new.
			this.OnMessageReceiveComplete(this.serviceMessages.Count > 0, IsActiveAlert());
		}

		if(reserveOpen)
		{
			messageComponent.Setup(serviceMessages);
			messageComponent.OnClose = OnClose;
			messageComponent.Open();

			// The saved time becomes the alert baseline. For example, with 1000 saved, a message
			// created at 1200 raises the alert on later fetches and one created at 900 does not.
			TerminalStorageParamator.Save(lastOpenDateRecordKeyword, DateTimeExtensions.DateTimeToUnixTime(G.gameDateTime.Now).ToString());

			reserveOpen = false;
		}
		else if(messageComponent.IsOpend){
			messageComponent.Setup(serviceMessages);
		}
	}

	void ErrorInventoryMessages()
	{
		this.transition = null;

		// When an open was pending, the quest task is still sent true, so it receives the closing
		// value after the false sent by Open.
		if(this.reserveOpen)
		{
			G.taskScheduler.SendMessage(TaskType.QuestTask, serviceMessageOpenedMessage, true);
		}

		this.reserveOpen = false;
	}

	void RequestReceiveMessages(List<MessageItem> targetMessages)
	{
		// Selections made while a claim is in flight are ignored.
		if(IsReceiveLocked)
		{
			return;
		}

		// The local capacity check runs only for a single selection. Multi-message claims go to
		// the server, and full-inventory rejections come back as "limited" results.
		if(targetMessages.Count == 1)
		{
			MessageItem messageItem = targetMessages[0];
			if(IsLimitedError(messageItem))
			{
				var hexWarningColor = ColorX.RGBToHex(G.ArtParams.OtherColor.FirstOrDefault(item => item.name == "DIALOG_WARNING").color);
				string message = "[" + hexWarningColor + "]" + G.stringsParamHolder.Param<string>(393519, 1);

				CommonUITask.ShowOkDialog(string.Empty, message, CloseMessageReceiveDialog);

				return;
			}
		}

		List<ulong> targetMessageIds = new List<ulong>();
		targetMessages.ForEach(item => { targetMessageIds.Add(item.Id); });

		receiveRequest = new RequestMessageReceive(targetMessageIds, CompleteReceivedMessage, ErrorReceivedMessage);
	}

	bool IsLimitedError(MessageItem messageItem)
	{
		// Item and Jewel check their whole inventory, and StackedItem checks only when its master
		// data sets message_check. Any other type returns false.
		if(messageItem.ItemType == LANRIVEX.Api.Message.MessageItemType.Item)
		{
			return G.ItemInventory.IsItemOverflow();
		}
		else if(messageItem.ItemType == LANRIVEX.Api.Message.MessageItemType.Jewel)
		{
			return G.JewelInventory.IsItemOverflow();
		}
		else if(messageItem.ItemType == LANRIVEX.Api.Message.MessageItemType.StackedItem)
		{
			EtcItemData etcData = EtcItemData.Get(messageItem.MasterId);
			if(etcData.message_check)
			{
				return G.StackedItemInventory.IsItemOverflow(messageItem.MasterId, (uint)messageItem.Quantity);
			}
		}

		return false;
	}

	void CompleteReceivedMessage(List<MessageReceive> obj)
	{
		OpenMessageReceiveDialog(obj);

		// The lock is released only after the result dialog is requested, so no new claim can
		// start before the dialog is shown.
		receiveRequest = null;
	}

	void ErrorReceivedMessage()
	{
		receiveRequest = null;
	}

	LANRIVEX.Api.Message GetMessage(uint id)
	{
		// Message ids are compared after casting to uint.
		return serviceMessages.Find(item => (uint)item.Id == id);
	}

	bool IsActiveAlert()
	{
		// When nothing has been saved yet the baseline is 0, so any message with a positive
		// CreatedAt counts as new.
		uint lastOpenDate = uint.Parse(TerminalStorageParamator.Load(lastOpenDateRecordKeyword, "0"));

		for(int i = 0; i < serviceMessages.Count; i++)
		{
			LANRIVEX.Api.Message message = serviceMessages[i];
			if(message.CreatedAt > lastOpenDate)
			{
				return true;
			}
		}

		return false;
	}

	void OpenMessageReceiveDialog(List<MessageReceive> receivedMessages)
	{
		List<MessageItem> receivedMessagesForResult = new List<MessageItem>();

		bool hasExpiredItem = false;
		bool hasRejectedByTargetBoxIsFullItem = false;

		foreach(MessageReceive resultFromApi in receivedMessages)
		{
			// Rejected results only set a flag for the warning text. Accepted ones are matched
			// against the cached list, and any that are not found are left out of the dialog.
			if(resultFromApi.Error == "limited")
			{
				if(!hasRejectedByTargetBoxIsFullItem)
				{
					hasRejectedByTargetBoxIsFullItem = true;
				}

				continue;
			}
			else if(resultFromApi.Error == "expired")
			{
				if(!hasExpiredItem)
				{
					hasExpiredItem = true;
				}

				continue;
			}

			LANRIVEX.Api.Message message = GetMessage(resultFromApi.Id);
			if(message != null)
			{
				receivedMessagesForResult.Add(new MessageItem(message));
			}
		}

		CommonUITask.ShowOkDialog(string.Empty, MakeReceiveMessage(receivedMessagesForResult, hasExpiredItem, hasRejectedByTargetBoxIsFullItem), CloseMessageReceiveDialog);
	}

	static string MakeReceiveMessage(List<MessageItem> receivedMessagesForResult, bool hasExpiredItem, bool hasRejectedByTargetBoxIsFullItem)
	{
		StringBuilder builder = new StringBuilder();

		// The heading appears only when something was received, but the blank line after it is
		// always added.
		if(receivedMessagesForResult.Count > 0)
		{
			builder.AppendLine(G.stringsParamHolder.Param<string>(393517, 1));
		}

		builder.Append("\n");

		foreach(MessageItem item in receivedMessagesForResult)
		{
			builder.Append(item.ItemName);
			builder.Append(G.stringsParamHolder.Param<string>(332683, 1));
			builder.Append(item.Quantity);
			builder.Append("\n");
		}

		var hexWarningColor = "[" + ColorX.RGBToHex(G.ArtParams.OtherColor.FirstOrDefault(item => item.name == "DIALOG_WARNING").color) + "]";
		// Full-inventory rejections pick one of two warnings, depending on whether any other item
		// was received.
		if(hasRejectedByTargetBoxIsFullItem)
		{
			builder.Append("\n");
			//補足 : 持ち物がいっぱいでもらえませんでしたが一つでもあり、もらえたものが一つ以上ある場合
			if(receivedMessagesForResult.Count > 0)
			{
				builder.AppendLine(hexWarningColor + G.stringsParamHolder.Param<string>(393518, 1));
			}
			else//補足 : 持ち物がいっぱいで、すべてもらえなかった場合
			{
				builder.AppendLine(hexWarningColor + G.stringsParamHolder.Param<string>(393519, 1));
			}
		}

		if(hasExpiredItem)
		{
			builder.Append("\n");
			//補足 : いつると送られてきたが、期限切れでもらえなかったアイテムが一つでもある場合
			builder.AppendLine(hexWarningColor + G.stringsParamHolder.Param<string>(393520, 1));
		}

		return builder.ToString();
	}

	void CloseMessageReceiveDialog()
	{
		//update inventory
		UpdateInventoryMessages();
	}

	/// <summary>
	/// Sends the inbox fetch in its constructor; the outer transition field keeps it referenced
	/// until one of its callbacks runs.
	/// </summary>
	class ServiceMessageTransition
	{
		Action<List<LANRIVEX.Api.Message>> onComplete;
		Action onError;
		public ServiceMessageTransition(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId, Action<List<LANRIVEX.Api.Message>> complete, Action error)
		{
			onComplete = complete;
			onError = error;

			ApiInventoryMessages nextRequest = new ApiInventoryMessages();
			nextRequest.Initialize(screenId, OnInventoryMessagesComplete, OnInventoryMessagesError);

			WebRequestManager.WebRequest(nextRequest);
		}

		void OnInventoryMessagesComplete(ApiBase data)
		{
			ApiInventoryMessages api = data as ApiInventoryMessages;
			onComplete(api.ApiResponse.Value.Messages);
		}

		void OnInventoryMessagesError(ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
		{
			onError();
		}
	}

	class RequestMessageReceive
	{
		Action<List<MessageReceive>> onComplete;
		Action onError;

		public RequestMessageReceive(List<UInt64> targetItemIds, Action<List<MessageReceive>> complete, Action error)
		{
			onComplete = complete;
			onError = error;

			MessageReceiveRequest postData = new MessageReceiveRequest();
			postData.MessageIds = targetItemIds;

			ApiMessageReceive nextRequest = new ApiMessageReceive(postData);
			nextRequest.Initialize(LANRIVEX.Tables.ApiErrorConfig.eSCREENID.OPTION_MESSAGE, OnApiMessageReceiveComplete, OnApiMessageReceiveError);

			WebRequestManager.WebRequest(nextRequest);
		}

		void OnApiMessageReceiveComplete(ApiBase api)
		{
			ApiMessageReceive apiReceive = api as ApiMessageReceive;
			// Every result is converted, including rejected ones, so the dialog can report them.
			// Only results without an error are added to the local inventory before onComplete
			// runs.
			List<MessageReceive> inventoryMessages = apiReceive.ApiResponse.Value.Messages.Select(message => new MessageReceive(message)).ToList();

			foreach(MessageReceivedResult result in apiReceive.ApiResponse.Value.Messages)
			{
				if(string.IsNullOrEmpty(result.Error))
				{
					G.UserInfo.AddItem(result.AbstractItem);
				}
			}

			onComplete(inventoryMessages);
		}

		void OnApiMessageReceiveError(ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
		{
			onError();
		}
	}
}
