// Lobby, chat and messages from the home the sign-in reaches: the lobby joins its chat channel by itself and
// another player's line arrives in the lobby's chat log and in a balloon over the player; the lobby's message button opens the service
// message list with the gifts the game-server stand-in holds, and a row's accept button receives one.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class LobbyScreenTests : System.IDisposable
{
	static readonly GameServer s_server = TestServer.Instance;
	readonly ExceptionLog m_exceptions = new ExceptionLog();

	public void Dispose()
	{
		m_exceptions.Dispose();
		Engine.Reset();
	}

	static List<Transform> Rows(ServiceMessageComponent list)
	{
		return list.transform.Find("Scroll_messages/Grid_messages").Cast<Transform>().ToList();
	}

	static string Text(Component part, string path)
	{
		return part.transform.Find(path).GetComponent<UILabel>().text;
	}

	static List<UIInput> ChannelFields()
	{
		return Object.FindObjectsOfType<UIInput>().Where(i => i.name == "Input_channel").ToList();
	}

	[Fact]
	public void TheHomeJoinsALobbyChannelATypedChannelIsJoinedAndAnotherPlayersLineArrivesInTheChatLog()
	{
		string me = SignInToHome();
		Assert.True(Wait(() => s_server.ChatChannelOf(me) > 0), string.Join("\n", m_exceptions));
		string joined = s_server.ChatChannelOf(me).ToString();
		Assert.True(Wait(() => ChannelFields().Count > 0 && ChannelFields().All(i => i.value == joined)));

		// A typed channel is joined (a channel of this test's own, away from earlier tests' players);
		// a refused "0" puts every channel field back to it.
		UIInput field = ChannelFields()[0];
		field.value = "42";
		field.Submit();
		Assert.True(Wait(() => s_server.ChatChannelOf(me) == 42), string.Join("\n", m_exceptions));
		Assert.True(Wait(() => ChannelFields().All(i => i.value == "42")));
		foreach (UIInput typed in ChannelFields())
		{
			typed.value = "0";
			typed.Submit();
		}
		Assert.True(ChannelFields().All(i => i.value == "42"));

		string ann = s_server.AddPlayer("Ann");
		s_server.SendChat(ann, 42, "hello");
		Assert.True(Wait(() => Object.FindObjectsOfType<UILabel>().Any(l => l.name == "Lbl_message" && l.text == "hello"
			&& l.transform.parent.Find("Lbl_name").GetComponent<UILabel>().text == "Ann")), string.Join("\n", m_exceptions));
		// Ann stands in the lobby, her line in a balloon over her.
		Assert.True(Wait(() => Object.FindObjectsOfType<LobbyNpcComponent>().Any(n => n.FriendCode == ann)), string.Join("\n", m_exceptions));
		Assert.True(Wait(() => Object.FindObjectsOfType<LobbyChatSmallBalloonComponent>().Any(b => b.FriendCode == ann && b.gameObject.activeInHierarchy)), string.Join("\n", m_exceptions));
		Assert.True(m_exceptions.Count == 0, string.Join("\n----\n", m_exceptions));
	}

	[Fact]
	public void TheMessageButtonListsTheServersGiftsAndARowsAcceptReceivesIt()
	{
		string me = SignInToHome();
		// Free stones in the player's gift box; the next login's home lists the box and shows its button.
		s_server.SendGift(me, (int)LANRIVEX.Api.Message.MessageItemType.FreeCp, 0, 30, "Welcome", System.TimeSpan.FromDays(7));
		int lists = s_server.Answered("inventory/messages");
		SignInAgain(TaskType.QuestTask);
		UILabel stones = Object.FindObjectOfType<HeaderViewComponent>().stoneLabel;
		int before = int.Parse(stones.text);
		LobbyScreenComponent lobby = null;
		Assert.True(Wait(() => s_server.Answered("inventory/messages") > lists && (lobby = Object.FindObjectOfType<LobbyScreenComponent>()) != null
			&& lobby.IsOpened && lobby.transform.Find("Btn_message").gameObject.activeSelf), string.Join("\n", m_exceptions));

		lobby.transform.Find("Btn_message").gameObject.SendMessage("OnClick");
		ServiceMessageComponent list = Object.FindObjectOfType<ServiceMessageComponent>();
		Assert.True(Wait(() => list.IsOpend && Rows(list).Count == 1), string.Join("\n", m_exceptions));
		Transform row = Rows(list)[0];
		Assert.Equal("Welcome", Text(row, "Lbl_info"));
		Assert.Equal("ストーン", Text(row, "Lbl_name"));
		Assert.Equal("1", Text(list, "Lbl_count"));
		Assert.Equal("1", Text(list, "Lbl_all"));

		// The received stones reach the header and are named in the result dialog; its OK fetches the list again, now empty.
		row.Find("Btn_accept").gameObject.SendMessage("OnClick");
		Assert.True(Wait(() => stones.text == (before + 30).ToString()), stones.text + string.Join("\n", m_exceptions));
		GameObject dialog = GameObject.Find("Grp_modal");
		Assert.True(Wait(() => dialog.activeSelf));
		Assert.Contains(LANRIVEX.Tables.String.ConvertString(393517u), Text(dialog.transform, "Lbl_text"));
		Assert.Contains("ストーン×30", Text(dialog.transform, "Lbl_text"));
		dialog.transform.Find("Grp_buttons1/Btn_0").gameObject.SendMessage("OnClick");
		Assert.True(Wait(() => Rows(list).Count == 0 && Text(list, "Lbl_count") == "0"), string.Join("\n", m_exceptions));
		Assert.True(m_exceptions.Count == 0, string.Join("\n----\n", m_exceptions));
	}
	[Fact]
	public void ThePresetButtonFirstShowsTheChatGuideWhosePagesTurnToTheLastAndItsCloseOpensThePresets()
	{
		// A device that has not seen the chat guide.
		LANRIVEX.Utils.TerminalStorageParamator.Save("feautureguide", 0);
		SignInToHome();
		PresetChatComponent presets = Object.FindObjectOfType<PresetChatComponent>();
		presets.transform.Find("Btn_preset").SendMessage("OnClick");
		FeatureGuideComponent guide = null;
		Assert.True(Wait(() => (guide = Object.FindObjectOfType<FeatureGuideComponent>()) != null && guide.transform.Find("Btn_next").GetComponent<UIButton>().isEnabled), string.Join("\n", m_exceptions));
		UIButton next = guide.transform.Find("Btn_next").GetComponent<UIButton>(), close = guide.transform.Find("Btn_close").GetComponent<UIButton>();
		UITexture page = guide.transform.Find("Tex_guide").GetComponent<UITexture>();

		// The guide's three pages, turned to the last, which lets it close.
		var pages = new List<string> { page.mainTexture.name };
		for (; next.isEnabled; pages.Add(page.mainTexture.name))
		{
			Assert.False(close.isEnabled);
			next.gameObject.SendMessage("OnClick");
		}
		Assert.Equal(new[] { "guidepop001_1", "guidepop001_2", "guidepop001_3" }, pages);
		close.gameObject.SendMessage("OnClick");
		Assert.True(Wait(() => !G.taskScheduler.IsTask(TaskType.FeatureGuideTask) && presets.IsOpend), string.Join("\n", m_exceptions));
		Assert.True(FeatureGuideTask.GuideFlagControl.IsVisited(FeatureGuideTask.eGUIDEID.CHAT));
		Assert.True(m_exceptions.Count == 0, string.Join("\n----\n", m_exceptions));
	}
}
