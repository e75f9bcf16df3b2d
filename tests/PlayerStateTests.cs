// The game-server stand-in answers from the player's state and the client's tables, as the screens
// show them from the home a saved account signs in to: the header's name and the leader set in the
// character menu (area info), the stage start's stamina (stagedata), the arena's second turn's cost.
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UnityEngine;
using Xunit;
using static TestGame;

public class PlayerStateTests : System.IDisposable
{
	static readonly GameServer s_server = TestServer.Instance;

	public void Dispose()
	{
		Engine.Reset();
	}

	static Transform Part(string group, string path)
	{
		return GameObject.Find(group).transform.Find(path);
	}

	[Fact]
	public void TheHeaderShowsThePlayersNameAndTheLeaderSetInTheCharacterMenuStaysAtTheNextAreaInfo()
	{
		SignInToHome("ヒロ");
		Assert.Equal("ヒロ", Part("Grp_header", "Grp_playerName/Lbl_name").GetComponent<UILabel>().text);
		Assert.Equal(eCLASS.KNIGHT, G.UserInfo.leaderJobCode);

		// The footer's character button, the next character (the healer) and its leader button.
		Part("Grp_footer", "Btn_character").SendMessage("OnClick");
		CharacterMenuTaskComponent menu = QuestScreenTests.Wait<CharacterMenuTaskComponent>(m => m.transform.Find("Grp_jobInfo/Btn_leader") != null);
		Engine.RunFrames(10);
		menu.transform.Find("Grp_characters/Btn_right").SendMessage("OnClick");
		Transform leader = menu.transform.Find("Grp_jobInfo/Btn_leader");
		Assert.True(Wait(() => leader.gameObject.activeSelf));
		int changed = s_server.Answered("character/change_leader");
		leader.SendMessage("OnClick");
		Assert.True(Wait(() => s_server.Answered("character/change_leader") == changed + 1 && G.UserInfo.leaderJobCode != eCLASS.KNIGHT));
		eCLASS chosen = G.UserInfo.leaderJobCode;

		// The next sign-in asks the area info again (LoginTask): the leader is the one chosen.
		int asked = s_server.Answered("area/info");
		ArenaUnreadTests.LoginAgain(TaskType.QuestTask);
		Assert.True(Wait(() => s_server.Answered("area/info") > asked && Object.FindObjectOfType<LobbyScreenComponent>()?.IsOpened == true));
		Engine.RunFrames(10);
		Assert.Equal(chosen, G.UserInfo.leaderJobCode);
	}
}
