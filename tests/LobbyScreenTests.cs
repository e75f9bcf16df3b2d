// Job 18 on its screen: the lobby's message button opens the service message list, which shows the
// gifts the game-server stand-in holds for the player, and a row's accept button receives its gift.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class LobbyScreenTests : System.IDisposable
{
	static readonly GameServer s_server = TestServer.Instance;
	readonly List<string> m_exceptions = new List<string>();

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
	}

	void OnLog(string text, string stack, LogType type)
	{
		if (type == LogType.Exception) m_exceptions.Add(text + stack);
	}

	/// <summary>A player past the tutorial goes to the lobby as the footer's quest button does.</summary>
	LobbyScreenComponent OpenLobby()
	{
		G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER);
		G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.AUTO_EQUIP);
		G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.QUEST_TO_TRAINING);
		TaskBase title = G.taskScheduler.GetTask(TaskType.TitleTask);
		G.taskScheduler.AddTask(new LoadTask(), 50);
		G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
		HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(title));
		Application.logMessageReceived += OnLog;
		Engine.RunFrames(2);
		G.taskScheduler.PostMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToQuest, null);
		LobbyScreenComponent lobby = null;
		Assert.True(Wait(() => (lobby = Object.FindObjectOfType<LobbyScreenComponent>()) != null && lobby.IsOpened), string.Join("\n", m_exceptions));
		Engine.RunFrames(10);
		return lobby;
	}

	static List<Transform> Rows(ServiceMessageComponent list)
	{
		return list.transform.Find("Scroll_messages/Grid_messages").Cast<Transform>().ToList();
	}

	static string Text(Component part, string path)
	{
		return part.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TheMessageButtonListsTheServersGiftsAndARowsAcceptReceivesIt()
	{
		SignInWithCommonData();
		// A stacked item (etc item 1) in the player's gift box.
		s_server.SendGift(G.UserInfo.FriendCode, (int)LANRIVEX.Api.Message.MessageItemType.StackedItem, 1, 3, "Welcome", System.TimeSpan.FromDays(7));
		uint before = G.StackedItemInventory.GetCount(1);
		LobbyScreenComponent lobby = OpenLobby();

		lobby.transform.Find("Btn_message").gameObject.SendMessage("OnClick");
		ServiceMessageComponent list = Object.FindObjectOfType<ServiceMessageComponent>();
		Assert.True(Wait(() => list.IsOpend && Rows(list).Count == 1), string.Join("\n", m_exceptions));
		Transform row = Rows(list)[0];
		Assert.Equal("Welcome", Text(row, "Lbl_info"));
		Assert.Equal("etc_name_1", Text(row, "Lbl_name"));
		Assert.Equal("1", Text(list, "Lbl_count"));
		Assert.Equal("1", Text(list, "Lbl_all"));

		// The received gift is named in the result dialog; its OK fetches the list again, now empty.
		row.Find("Btn_accept").gameObject.SendMessage("OnClick");
		Assert.True(Wait(() => G.StackedItemInventory.GetCount(1) == before + 3), string.Join("\n", m_exceptions));
		GameObject dialog = GameObject.Find("Grp_modal");
		Assert.True(Wait(() => dialog.activeSelf));
		Assert.Contains("etc_name_1", Text(dialog.transform, "Lbl_text"));
		dialog.transform.Find("Grp_buttons1/Btn_0").gameObject.SendMessage("OnClick");
		Assert.True(Wait(() => Rows(list).Count == 0 && Text(list, "Lbl_count") == "0"), string.Join("\n", m_exceptions));
		Assert.True(m_exceptions.Count == 0, string.Join("\n----\n", m_exceptions));
	}
}
